/*
 * Shape of the reply to a password change, filled by JSON deserialization, with response entries
 * and a header.
 */
using System;
using System.Collections.Generic;

namespace RALTAVIO.Object.ModifyUserInfo
{
    public class RModifyPass
    {
        #region private parameter

        #endregion

        #region public parameter
        /// <summary>
        /// Storage information
        /// </summary>
        public List<MpResponse> response = new List<MpResponse>();
        /// <summary>
        /// Storage information
        /// </summary>
        public Header header = new Header();
        #endregion

        #region basic methods
        #endregion
    }

    public class MpResponse
    {
        #region private parameter
        #endregion

        #region public parameter

        public string method { get; set; }

        public string id { get; set; }

        public string status { get; set; }

        /// <summary>
        /// MpResult declares no members, so no result content can be stored; only method, id,
        /// status and error hold data.
        /// </summary>
        public MpResult result = new MpResult();

        /// <summary>
        /// error starts as a new Error instance rather than null.
        /// </summary>
        public Error error = new Error();

        #endregion

        #region basic methods
        #endregion
    }

    public class MpResult
    {
        #region private parameter
        #endregion

        #region public parameter
        #endregion

        #region basic methods
        #endregion
    }
}
