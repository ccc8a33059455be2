/*
 * Shape of the limit query reply, filled by JSON deserialization; ReadLimit reads response[0] and
 * searches its result rows.
 */
using System;
using System.Collections.Generic;

namespace RALTAVIO.Object.LimitModify
{
    public class RLimit
    {
        #region private parameter

        #endregion

        #region public parameter
        /// <summary>
        /// Storage information
        /// </summary>
        public List<LResponse> response = new List<LResponse>();
        /// <summary>
        /// Storage information
        /// </summary>
        public Header header = new Header();
        #endregion

        #region basic methods
        #endregion
    }

    public class LResponse
    {
        #region private parameter
        #endregion

        #region public parameter
        public string method { get; set; }

        public string id { get; set; }

        public string status { get; set; }

        /// <summary>
        /// Each row describes one service, and ReadLimit uses the row whose serviceId is PB021.
        /// </summary>
        public List<Result> result = new List<Result>();

        public Error error = new Error();

        #endregion

        #region basic methods
        #endregion
    }



    public class Result
    {
        public string serviceId { get; set; }
        /// <summary>
        /// Amounts arrive as strings. ReadLimit parses maxAmount and amount with Double.Parse, so
        /// for the row it uses they must hold numbers.
        /// </summary>
        public string maxAmount { get; set; }
        public string amount { get; set; }
        public string serviceName { get; set; }
        public string security { get; set; }
        public string dayMax { get; set; }
        public string perMax { get; set; }
        public string updateFlag { get; set; }
    }
}
