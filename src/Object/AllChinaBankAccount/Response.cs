using System;
using System.IO.IsolatedStorage;
using System.Collections.Generic;

namespace RALTAVIO.Object.AllChinaBankAccount
{
    public class RAllChinaBankAccount
    {
        public List<Response> response;
    }
    public class Response
    {
        public string id { get; set; }
        public string method { get; set; } //执行方法
        public string exception { get; set; }
        public List<Result> result;
        public Error error { get; set; }
    }
    public class Error
    {
        public string type { get; set; }
        public string message { get; set; }
        public string code { get; set; }
    }
    /// <summary>
    /// The conversation and token replies carry a plain string as result, the conversation id or
    /// the token.
    /// </summary>
    public class RCreatConversation
    {
        public List<RCResponse> response;
    }
    public class RCResponse
    {
        /// <summary>
        /// error is null on success; pages test that before using result.
        /// </summary>
        public string method;
        public string id;
        public string result { get; set; }
        public REWMessage error { get; set; }
    }
    public class REWMessage
    {
        public string type { get; set; }
        public string code { get; set; }
        public string message { get; set; }
    }
    public class RGetTokenId
    {
        public List<RGResponse> response;
    }
    public class RGResponse
    {
        public string method;
        public string id;
        public string result { get; set; }
        public REWMessage error { get; set; }
    }
    public class RLinkTransferSubmit
    {
        public List<RLSResponse> response;
    }
    public class RLSResponse
    {
        public string method;
        public string id;
        /// <summary>
        /// Submit returns a Result object rather than a string, so it has its own response type.
        /// </summary>
        public Result result { get; set; }
        public REWMessage error { get; set; }
    }

}
