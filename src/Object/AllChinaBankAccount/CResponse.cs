/*
 * One server reply record: method and id with fixed defaults, an Error left null unless set, and
 * string result and status.
 */
using System;
using System.Collections.Generic;

namespace RALTAVIO.Object.AllChinaBankAccount
{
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
