/*
 * Builds the transfer-submit request. The constructor places one SLRequest in request. Its params
 * carry the accounts and amount, plus defaulted fields such as currency 001, cash-remit code 00
 * and execute type 0. Amount turns amount into display text the same way the balance properties
 * format account values.
 */
using System;
using System.IO.IsolatedStorage;
using System.Collections.Generic;
using RALTAVIO.Controller;

namespace RALTAVIO.Object.AllChinaBankAccount
{
    public class SLinkTransferSubmit
    {
        public List<SLRequest> request = new List<SLRequest>();
        public Header header = new Header();
        public SLinkTransferSubmit()
        {
            // One request entry exists from construction, so callers fill request[0].@params
            // without adding one.
            SLRequest requestdata = new SLRequest();         
            request.Add(requestdata);
        }        
    }

    public class SLRequest
    {       
        public string conversationId { get; set; }
        /// <summary>
        /// The same method name and id are sent with every submit request.
        /// </summary>
        public string method = "PsnTransLinkTransferSubmit";
        public string id = "16";
        public SLParams @params = new SLParams();
    }
    public class SLParams
    {
        public string fromAccountId { get; set; }   //付款账户.Result.accountId
        public string toAccountId { get; set; }     //收款账户.Result.accountId
        /// <summary>
        /// currency decides Amount's format; with the default 001, Amount keeps two decimals.
        /// </summary>
        public string currency = "001";         //原币种
        public string amount { get; set; }          //原金额
        public string Amount
        {
            get { 
                // Null gives an empty string; otherwise N formatting applies, and for 027 the .00
                // is dropped, so 500 shows as 500 instead of 500.00.
                if(amount==null)
                { return ""; }
                if (currency == "027")
                {
                    return double.Parse(amount.ToString()).ToString("N").Replace(".00", "");
                }
                else
                {
                    return double.Parse(amount.ToString()).ToString("N");
                }
                
            }
            // Assigned values are discarded; Amount always derives from amount.
            set { }
        }          //原金额
        /// <summary>
        /// 00 is the code listed as - in ManagementData.changeCashRemit.
        /// </summary>
        public string cashRemit = "00"; //钞汇标识
        public string remark { get; set; }          //付款账号备注
        public string token { get; set; }           //交易码
        public string executeType = "0";        //执行类型  
        public string executeDate = "";         //执行日期    
        public string startDate = "";           //开始日期  
        public string endDate = "";         //结束日期  
        public string cycleSelect = "";         //动态执行选择
    }
}
