/*
 * Shape of the reply to the limit setting request. ReadLimit looks only at its error to choose
 * between the result page and a message.
 */
using System;
using System.Collections.Generic;

namespace RALTAVIO.Object.LimitModify
{
    public class RLimitMidify
    {
        #region private parameter

        #endregion

        #region public parameter
        /// <summary>
        /// Storage information
        /// </summary>
        public List<TResponse> response = new List<TResponse>();
        /// <summary>
        /// Storage information
        /// </summary>
        public Header header = new Header();
        #endregion

        #region basic methods
        #endregion
    }

    public class TResponse
    {
        #region private parameter
        #endregion

        #region public parameter

        public string method { get; set; }

        public string id { get; set; }

        /// <summary>
        /// Here result is a plain string, unlike the list in RLimit and the object in
        /// RLimitConfirm.
        /// </summary>
        public string result { get; set; }

        public string status { get; set; }
        public Error error = new Error();

        #endregion

        #region basic methods
        #endregion
    }
}
