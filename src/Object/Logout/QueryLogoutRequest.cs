using System;
using System.Collections.Generic;

namespace RALTAVIO.Object.Logout
{
    /// <summary>
    /// 实体元素 请求json
    /// </summary>
    public class ILogout
    {
        //请求对象
        public List<Request> request = new List<Request>();
        //报文头
        public Header header = new Header();
        /// <summary>
        /// Adds one Request, so request[0] always exists after construction.
        /// </summary>
        public ILogout()
        {
            Request x = new Request() { };
            request.Add(x);
        }
    }
    /// <summary>
    /// 退出请求
    /// </summary>
    public class Request
    {
        //方法
        public string method = "Logout";
        //序号
        public string id = "3";
        //上送参数
        public Params @params ;
    }
    /// <summary>
    /// 上送参数
    /// </summary>
    public class Params
    {
    }

}
