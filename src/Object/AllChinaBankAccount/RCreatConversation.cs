/*
 * Shape of the reply to the conversation request, filled by JSON deserialization.
 */
using System;
using System.Collections.Generic;

namespace RALTAVIO.Object.AllChinaBankAccount
{
    public class RCreatConversation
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

    public class RCResponse
    {
        #region private parameter
        #endregion

        #region public parameter
        public string method { get; set; }

        public string id { get; set; }

        /// <summary>
        /// Holds the conversation id, which ReadLimit copies into every later request of the limit
        /// change. The error field below has no initializer, so it stays null unless the reply has
        /// one, and ReadLimit treats null as success.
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
