/*
 * Builds the request for a limit confirmation. The constructor adds one ICRequest with method
 * "PsnSVRLimitConfirm" and id "5"; its params carry psnLimit and _combinId, and its conversationId
 * sits on the request item itself rather than inside params.
 */
using System;
using System.Collections.Generic;

namespace RALTAVIO.Object.LimitModify
{
    public class ILimitConfirm
    {
        public List<ICRequest> request = new List<ICRequest>();
        public Header header = new Header();
        /// <summary>
        /// Callers fill request[0] after construction; that element exists only because of this
        /// constructor.
        /// </summary>
        public ILimitConfirm()
        {
            ICRequest rqclist = new ICRequest();
            request.Add(rqclist);
        }
    }
    public class ICRequest
    {
        public String method = "PsnSVRLimitConfirm";
        public String id = "5";
        /// <summary>
        /// The field @params is written as "params" in the serialized JSON; params alone is a C#
        /// keyword.
        /// </summary>
        public ICParams @params = new ICParams();
        private String _conversationId;
        public String conversationId
        {
            get { return _conversationId; }
            set { _conversationId = value; }
        }
    }
    public class ICParams
    {
        private String _psnLimit;
        public String psnLimit
        {
            get { return _psnLimit; }
            set { _psnLimit = value; }
        }
        private String _combinIdValue;
        public String _combinId
        {
            get { return _combinIdValue; }
            set { _combinIdValue = value; }
        }
    }
}
