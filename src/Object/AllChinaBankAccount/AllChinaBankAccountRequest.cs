using System;
using System.Collections.Generic;

namespace RALTAVIO.Object.AllChinaBankAccount
{
    /// <summary>
    /// 实体元素 请求json
    /// </summary>
    public class SAllChinaBankAccount
    {
        //请求对象
        public List<ARequest> request = new List<ARequest>();
        //报文头
        public Header header = new Header();
        /// <summary>
        /// Adds one ARequest, so request[0] and its @params can be used at once, as
        /// AccountPage does.
        /// </summary>
        public SAllChinaBankAccount()
        {
            ARequest x = new ARequest() { };
            request.Add(x);
        }
    }
    /// <summary>
    /// 账户查询请求
    /// </summary>
    public class ARequest
    {
        //方法
        public String method = "PsnCommonQueryAllChinaBankAccount";
        //序号
        public String id = "2";
        //上送参数
        public AParams @params = new AParams() { };
    }
    /// <summary>
    /// 上送参数
    /// </summary>
    public class AParams
    {
        /// <summary>
        /// Starts empty. AccountPage replaces it with its own list of type codes before sending.
        /// </summary>
        public List<String> accountType = new List<string>();
    }
}
