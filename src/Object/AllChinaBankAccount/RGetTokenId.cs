/*
 * Shape of the reply to the token request, filled by JSON deserialization; it matches
 * RCreatConversation plus a status string.
 */
using System;
using System.Collections.Generic;

namespace RALTAVIO.Object.AllChinaBankAccount
{
    public class RGetTokenId
    {
        #region private parameter

        #endregion

        #region public parameter

        /// <summary>
        /// Storage information
        /// </summary>
        public List<RGResponse> response = new List<RGResponse>();

        /// <summary>
        /// Storage information
        /// </summary>
        public Header header = new Header();
        #endregion

        #region basic methods
        #endregion
    }

    public class RGResponse
    {
        #region private parameter
        #endregion

        #region public parameter
        public string method { get; set; }

        public string id { get; set; }

        public string status { get; set; }

        /// <summary>
        /// The token string, which ReadLimit sends as the token param of the setting request. The
        /// error field below stays null unless the reply includes one, and null is read as success.
        /// </summary>
        public string result { get; set; }

        /***
        * lookup object
        */
        public Error error;
        #endregion

        #region basic methods
        #endregion
    }
}
