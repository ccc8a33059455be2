using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Runtime.Serialization.Json;

namespace RALTAVIO.Object.AllChinaBankAccount
{
    /// <summary>
    /// 防重复提交的请求报文
    /// </summary>
    public class STransConfirmList
    {
        /// <summary>
        /// request always starts with one TCRequest.
        /// </summary>
        public STransConfirmList()
        {
            TCRequest cr = new TCRequest();
            request.Add(cr);
        }
        /// request
        public List<TCRequest> request = new List<TCRequest>();
        public Header header = new Header();
    }

    /// <summary>
    /// method and id are fixed per instance: "PsnTransConfirmList" and "1".
    /// </summary>
    public class TCRequest
    {
        /// PsnTransConfirmList
        public string method = "PsnTransConfirmList";
        /// id
        public string id = "1";
        /// conversationId
        public string conversationId { get; set; }
        /// <summary>
        /// Starts null, unlike the params of STransferQueryAccountDetail's TDRequest. A TCParams must be assigned
        /// before any of its fields can be set.
        /// </summary>
        public TCParams @params;
    }
    /// <summary>
    /// Every field is a string, amounts and rates included. Decimal places and number formats are
    /// decided by the code that fills them in.
    /// </summary>
    public class TCParams
    {
        ///目标账户开户名称
        public string payeeName { get; set; }
        ///支付条目（短信摘要）
        public string postscript { get; set; }
        ///币种
        public string currencyCode { get; set; }
        ///钞汇/卷类标识
        public string cashRemitCode { get; set; }
        ///转账金额
        public string amount { get; set; }
        ///本笔交易账户余额
        public string accountBalance { get; set; }
        ///转账时间
        public string tranDateTime { get; set; }
        ///所在地域
        public string transferAreaCode { get; set; }
        ///币种
        public string baseCurrencyCode { get; set; }
        ///渠道类型
        public string channelType { get; set; }
        ///预付费卡标识
        public string prepaidFlag { get; set; }
        ///转入账户类型
        public string payeeAccountType { get; set; }
        ///语音通知手机号码
        public string voiceAlertMobileNo { get; set; }
        ///转账类型
        public string transferType { get; set; }
        ///付款附言
        public string comment { get; set; }
        ///签约账号
        public string accountId { get; set; }
        /// 付方混合账号序号
        public string fromAccountIbkNum { get; set; }
        ///业务类型
        public string businessType { get; set; }
        /// 收方混合账号序号
        public string toAccountIbkNum { get; set; }
        ///转入账户类型
        public string payeeAccountNumber { get; set; }
        /// 短信通知手机号码
        public string smsAlertMobileNo { get; set; }
        /// 转账ID
        public string transferId { get; set; }
        /// 币种：录入币种
        public string feeCurrencyCode { get; set; }
        /// 收方账号
        public string accountNumber { get; set; }
        ///支付渠道 web-网银 mb-手机银行 ATM-自动柜员机
        public string crossRegionalSpreadCode { get; set; }
        ///防重标识
        public string token { get; set; }
        ///发送短信 0 不发送短信1 发短信给本人2 发短信给他人
        public string sendmbflg { get; set; }
        ///转账类型 0-快速转账 1-同名转账
        public string transFlg { get; set; }
        ///转账类型 0人民币 1外币
        public string type { get; set; }
        ///规范化金额
        public string tranAmount { get; set; }
        ///基础汇率
        public string baseRate { get; set; }
        ///省略可转账账号信息，查询账户明细可取得
        public string accountName { get; set; }
        ///支付条目（短信摘要）
        public string payeeNickName { get; set; }
        ///省略可转账账号信息，查询账户明细可取得
        public string accountAlias { get; set; }
    }
}
