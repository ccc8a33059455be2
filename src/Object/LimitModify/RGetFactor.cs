/*
 * Describes the security-factor reply: a list of responses, each with a result holding
 * combinations, and each combination with a name, an id and a list of factors. Every nested list
 * and object starts as an empty instance rather than null.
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
    /// 获取安全因子返回报文
    /// </summary>
    public class RGetFactor
    {
        /// response
        public List<RGResponse> response = new List<RGResponse>();
        /// header
        public Header header = new Header();
    }

    /// <summary>
    /// Unlike ResponseR in the account-detail reply, error starts as a new Error rather than null,
    /// so testing error for null tells nothing on its own.
    /// </summary>
    public class RGResponse
    {
        /// status
        public string status { get; set; }
        /// method
        public string method { get; set; }
        /// id
        public string id { get; set; }
        /// result
        public RGResult result = new RGResult();
        /// error
        public Error error = new Error();
    }

    /// <summary>
    /// result 节点
    /// </summary>
    public class RGResult
    {
        /// _combinList
        public List<CombinList> _combinList = new List<CombinList>();
    }
    /// <summary>
    /// 组合列表
    /// </summary>
    public class CombinList
    {
        /// 名称
        public string name { get; set; }
        /// id
        public string id { get; set; }
        ///ID内的安全因子列表
        public List<SafetyFactorList> safetyFactorList = new List<SafetyFactorList>();
    }
    /// <summary>
    /// ID内的安全因子列表
    /// </summary>
    public class SafetyFactorList
    {
    }

}
