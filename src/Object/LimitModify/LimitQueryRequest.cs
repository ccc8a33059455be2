using System;
using System.Collections.Generic;

namespace RALTAVIO.Object.LimitModify
{
    /// <summary>
    /// 实体元素 请求json
    /// </summary>
    public class ILimit
    {
        //请求对象
        public List<LRequest> request = new List<LRequest>();
        //报文头
        public Header header = new Header();
        /// <summary>
        /// Adds one LRequest, so request[0] always exists after construction.
        /// </summary>
        public ILimit()
        {
            LRequest x = new LRequest() { };
            request.Add(x);
        }
    }
    /// <summary>
    /// 限额查询请求
    /// </summary>
    public class LRequest
    {
        /// <summary>
        /// This stays null unless a caller sets it.
        /// </summary>
        public string conversationId { get; set; }
        //方法
        public string method = "PsnSVRLimitQuery";
        //序号
        public string id = "6";
        //上送参数
        public Params @params;
    }
    /// <summary>
    /// 上送参数
    /// </summary>
    public class Params
    {
    }
  
}
