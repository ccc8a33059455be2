/*
 * Request body for changing the login name and password: a header plus a list of requests. Callers
 * fill in the four fields of request[0].@params before the body is serialized.
 */
using System;
using System.Collections.Generic;

namespace RALTAVIO.Object.ModifyUserInfo
{
  public  class IModify
    {
        /// <summary>
        /// 请求头
        /// </summary>
        public Header header = new Header();

        public List<MRequest> request = new List<MRequest>();

        public IModify()
        {
            // Every new IModify holds exactly one request, with the fixed id and method below, so
            // request[0] can be used right after construction.
            MRequest re = new MRequest();
            request.Add(re);
        }
    }

    public class MRequest
    {
        public string id = "15";
        public string method = "NamePasswordModWP7";
        /// <summary>
        /// The @ prefix lets the C# keyword params be used as the field name, so it is serialized
        /// as "params".
        /// </summary>
        public Params @params = new Params();
    }

    public class Params
    {
        /// <summary>
        /// 登录名（2-8位字母和数字组成，至少一位字母）
        /// </summary>
        public string loginName
        {
            get;
            set;
        }
        /// <summary>
        /// 原登录密码
        /// </summary>
        public string oldPass
        {
            get;
            set;
        }

        /// <summary>
        /// 新登录密码
        /// </summary>
        public string newPass
        {
            get;
            set;
        }
        /// <summary>
        /// 确认新登录密码
        /// </summary>
        public string newPass2
        {
            get;
            set;
        }
    }
}
