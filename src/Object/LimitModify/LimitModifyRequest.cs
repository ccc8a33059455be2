/*
 * Builds the request body for the PsnSVRLimitSetting method. The constructor adds one TRequest, so
 * request[0] and its @params exist at once. conversationId and the four params strings (psnLimit,
 * token, Otp, _signedData) stay null until set. The header is a new Header.
 */
using System;
using System.Collections.Generic;

namespace RALTAVIO.Object.LimitModify
{
    #region json
    /// <summary>
    /// 实体元素 请求json
    /// </summary>
    public class ILimitModify
    {
        //请求对象
        public List<TRequest> request = new List<TRequest>();
        //报文头
        public Header header = new Header();
        public ILimitModify()
        {
            TRequest x = new TRequest() { };
            request.Add(x);
        }
    }
    /// <summary>
    /// 限额设置请求
    /// </summary>
    public class TRequest
    {
        public string conversationId { get; set; }
        //方法
        public string method = "PsnSVRLimitSetting";
        //序号
        public string id = "4";
        //上送参数
        public TParams @params = new TParams() { };
    }
    /// <summary>
    /// 上送参数
    /// </summary>
    public class TParams
    {
        public string psnLimit { get; set; }
        public string token { get; set; }
        public string Otp { get; set; }
        public string _signedData { get; set; }
    }
    #endregion
}
