/*
 * Shape of the reply to the limit confirm request, filled by JSON deserialization. ReadLimit only
 * checks its error, and a reply without one leads to the token request.
 */
using System;
using System.Collections.Generic;

namespace RALTAVIO.Object.LimitModify
{
    public class RLimitConfirm
    {
        #region private parameter

        #endregion

        #region public parameter
        /// <summary>
        /// Storage information
        /// </summary>
        public List<RCResponse> response = new List<RCResponse>();
        /// <summary>
        /// Storage information
        /// </summary>
        public Header header = new Header();
        #endregion

        #region basic methods
        #endregion
    }

    /// <summary>
    /// This is a separate type from the RCResponse in AllChinaBankAccount, which has a string
    /// result; the namespace keeps the two apart. Here result is an RCResult object holding
    /// _plainData and _certDN.
    /// </summary>
    public class RCResponse
    {
        #region private parameter
        #endregion

        #region public parameter

        public string method { get; set; }

        public string id { get; set; }

        public string status { get; set; }

        public RCResult result = new RCResult();

        public Error error = new Error();

        #endregion

        #region basic methods
        #endregion
    }

    public class RCResult
    {
        #region private parameter
        #endregion

        #region public parameter
        public string _plainData { get; set; }

        public string _certDN { get; set; }
        #endregion

        #region basic methods
        #endregion
    }
}
