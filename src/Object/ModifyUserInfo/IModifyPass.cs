/*
 * Builds the password-change request. The constructor adds one MpRequest, so request[0] exists on
 * every new instance. Its method name and id are fixed, and callers fill in the old, new and
 * repeated passwords and the token in its params.
 */
namespace RALTAVIO.Object.ModifyUserInfo
{
    using System;
    using System.Collections.Generic;

    public class IModifyPass
    {
        public Header header = new Header();
        public List<MpRequest> request = new List<MpRequest>();
        public IModifyPass()
        {
            MpRequest mp = new MpRequest();
            request.Add(mp);
        }
    }

    public class MpRequest
    {
        public string conversationId
        {
            get;
            set;
        }
        public string method = "PsnSVRPasswordSetingWP7";
        /// <summary>
        /// The member name @params is written to the JSON as "params".
        /// </summary>
        public MpParams @params = new MpParams();
        public string id = "13";
    }

    public class MpParams
    {
        public string oldPass { get; set; }
        public string newPass { get; set; }
        public string newPass2 { get; set; }
        public string token { get; set; }
    }
}
