/*
 * Builds the JSON request for a token id. The constructor adds exactly one SGRequest, so
 * request[0] always exists. That request carries method PSNGetTokenId and id 1, and its
 * conversationId is left for the caller to set.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using RALTAVIO;
namespace RALTAVIO.Object.AllChinaBankAccount
{
    public class SGetTokenId
    {
        public List<SGRequest> request = new List<SGRequest>();
        public Header header = new Header();
        public SGetTokenId()
        {

            SGRequest reqest = new SGRequest();
            request.Add(reqest);
        }


    }
    public class SGRequest
    {
        /// <summary>
        /// @params stays null, so the token request carries no parameters beyond conversationId.
        /// </summary>
        public Params @params = null;
        public string conversationId { get; set; }
        public string method = "PSNGetTokenId";
        public string id = "1";
    }

}
