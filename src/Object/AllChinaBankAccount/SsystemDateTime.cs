/*
 * Builds the request body for PsnCommonQuerySystemDateTime. The constructor adds one SsRequest, so
 * request[0] exists from the start. Its @params stays null, since SsParams has no fields, and the
 * header is a new Header.
 */
using System;
using System.Collections.Generic;

namespace RALTAVIO.Object.AllChinaBankAccount
{
    /// <summary>
    /// 请求系统时间
    /// </summary>
    public class SsystemDateTime
    {
        public List<SsRequest> request = new List<SsRequest>();
        public Header header = new Header();
        public SsystemDateTime()
        {
            SsRequest x = new SsRequest() { };
            request.Add(x);
        }
    }
    /// <summary>
    /// 系统时间请求
    /// </summary>
    public class SsRequest
    {
        //方法
        public String method = "PsnCommonQuerySystemDateTime";
        //序号
        public String id = "2";
        public SsParams @params;
    }
    /// <summary>
    /// 上送参数
    /// </summary>
    public class SsParams
    {
    }
}
