/*
 * Mirrors the JSON reply of an operator login-info query: a header and a list of responses, each
 * with method, id, status, one result and one error. The Result carries the operator's login,
 * security, token and customer fields. All of them are kept as strings exactly as received, so
 * dates, counts and levels must be parsed by whoever reads them.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using RALTAVIO;
using RALTAVIO.Controller;
namespace RALTAVIO.Object.Login
{
    public class RIPsnCommonQueryOprLoginInfo
    {

        public List<Response> response = new List<Response>();
        public Header header = new Header();


    }
    public class Response
    {
        public string method { get; set; }
        public string id { get; set; }
        public string status { get; set; }
        public Result result = new Result();
        /// <summary>
        /// Unlike the account-list reply, error starts as a new Error rather than null, so a test
        /// of error == null is true only when deserialization writes null into it.
        /// </summary>
        public Error error = new Error();
    }
    public class Result
    {
        public string channel { get; set; }
        public string status { get; set; }
        public string loginName { get; set; }
        public string operatorId { get; set; }
        public string createDate { get; set; }
        public string lastModify { get; set; }
        public string preferredLang { get; set; }
        public string issueCADate { get; set; }
        public string securityLevel { get; set; }
        public string loginSecurityLevel { get; set; }
        public string loginDate { get; set; }
        public string lastLogin { get; set; }
        public string loginHint { get; set; }
        public string changePassDate { get; set; }
        public string loginErrorDate { get; set; }
        /// <summary>
        /// The error counters are strings too; convert them before comparing or adding.
        /// </summary>
        public string totalErrorTimes { get; set; }
        public string dailyErrorTimes { get; set; }
        public string loginStatus { get; set; }
        public string gender { get; set; }
        public string loginIp { get; set; }
        public string merchId { get; set; }
        public string tokenId { get; set; }
        public string issueTokenDate { get; set; }
        public string tokenExpireDate { get; set; }
        public string smcMerchId { get; set; }
        public string smcTokenId { get; set; }
        public string smcTokenDate { get; set; }
        public string b2eIp { get; set; }
        public string mobile { get; set; }
        public string feeMode { get; set; }
        public string customerId { get; set; }
        public string segmentId { get; set; }
        public string customerType { get; set; }
        public string cifNumber { get; set; }
        public string customerName { get; set; }
        public string identityNumber { get; set; }
        public string identityType { get; set; }
    }
}
