using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Runtime.Serialization.Json;

namespace RALTAVIO.Object.Login
{
    public class IPsnCommonQueryOprLoginInfo
    {
        /// header
        public Header header = new Header();
        /// request
        public List<RequestIP> request = new List<RequestIP>();
        /// <summary>
        /// The request list always starts with exactly one entry. Its id is unset and @params
        /// is null.
        /// </summary>
        public IPsnCommonQueryOprLoginInfo()
        {
            RequestIP requestip = new RequestIP();
            request.Add(requestip);
        }
    }
    /// <summary>
    /// request 信息
    /// </summary>
    public class RequestIP
    {
        /// id
        public string id { get; set; }
        /// method
        public string method = "PsnCommonQueryOprLoginInfo";
        /// params
        public Params @params;
    }
    public class Params { }
}
