/*
 * Builds the request that asks for security factors. The constructor adds one GRequest with method
 * PsnGetSecurityFactor and id 1, and leaves conversationId and params.serviceId for the caller to
 * set.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Runtime.Serialization.Json;

namespace RALTAVIO.Object.LimitModify
{
    /// <summary>
    /// 获取安全因子 请求报文
    /// </summary>
    public class IGetFactor
    {
        /// <summary>
        /// Because of this, request[0] exists right after construction.
        /// </summary>
        public IGetFactor()
        {
            GRequest g = new GRequest();
            request.Add(g);
        }

        /// request
        public List<GRequest> request = new List<GRequest>();
        /// header
        public Header header = new Header();
    }

    /// <summary>
    /// Each GRequest starts with a non-null params object, so serviceId can be set directly.
    /// </summary>
    public class GRequest
    {

        /// sessionId
        public string conversationId { get; set; }
        /// method
        public string method = "PsnGetSecurityFactor";
        /// id
        public string id = "1";

        /// params
        public GParams @params = new GParams();

    }
    /// <summary>
    /// 请求服务ID
    /// </summary>
    public class GParams
    {
        /// 请求服务ID
        public string serviceId { get; set; }
    }

}
