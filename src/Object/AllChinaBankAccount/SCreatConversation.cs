/*
 * Builds the body of the request that opens a server conversation. A new SCreatConversation
 * already holds one CRequest, so callers can set request[0] directly, and its Header locale
 * defaults to ZH_cn.
 */
using System;
using System.IO.IsolatedStorage;
using System.Collections.Generic;
using RALTAVIO.Controller;

namespace RALTAVIO.Object.AllChinaBankAccount
{
    public class SCreatConversation
    {
        public List<CRequest> request = new List<CRequest>();
        public Header header = new Header();
        public SCreatConversation()
        {
            CRequest requestdata = new CRequest();
            request.Add(requestdata);
        }
    }
    public class CRequest
    {
        public string conversationId { get; set; }
        public string method = "PSNCreatConversation";
        public string id = "3";
        public CParams @params;
        public CRequest()
        {

        }
    }
    public class CParams
    {
        public CParams()
        {

        }
    }
}
