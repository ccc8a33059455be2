using System;
using System.Collections.Generic;

namespace RALTAVIO.Object.AllChinaBankAccount
{
    /// <summary>
    /// 完整的返回报文实体
    /// </summary>
    public class RCreatConversation
    {
        /// <summary>
        /// Starts empty. Readers take response[0], which exists only if the deserialized text held
        /// at least one entry.
        /// </summary>
        public List<CResponse> response = new List<CResponse>();
        public Header header = new Header();
    }

    /// <summary>
    /// The method and id defaults apply only when these fields are not set by deserialization.
    /// </summary>
    public class CResponse
    {
        //请求方法名
        public String method = "PSNCreatConversation";
        //请求序号
        public String id = "3";
        //错误信息
        public Error error;
        //返回结果
        public String result { get; set; }
        public String status { get; set; }
    }
}
