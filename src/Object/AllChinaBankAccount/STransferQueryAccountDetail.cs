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
    /// 转入账户信息查询请求报文
    /// </summary>
    public class STransferQueryAccountDetail
    {
        /// <summary>
        /// TDrequest always starts with one TDRequest whose params object already exists, so
        /// TDrequest[0].@params can be filled directly.
        /// </summary>
        public STransferQueryAccountDetail()
        {
            TDrequest.Add(new TDRequest());
        }
        /// tdrequest
        public List<TDRequest> TDrequest = new List<TDRequest>();
        /// TDheader
        public Header header = new Header();
    }
    /// <summary>
    /// method and id are fixed per instance: "PsnTransferQueryAccountdetail" and "1".
    /// </summary>
    public class TDRequest
    {
        /// PsnTransferQueryAccountdetail
        public string method = "PsnTransferQueryAccountdetail";
        /// id
        public string id = "1";
        /// conversationId
        public string conversationId { get; set; }
        /// params
        public STDParams @params = new STDParams();
    }
    public class STDParams
    {
        ///收款账户
        public string accountNumber { get; set; }
        ///账户类型
        public string accountType { get; set; }
        ///账户基本币种由PsnTransferQuerySubAccount获取 
        public string baseCurrencyCode { get; set; }
        ///钞汇/卷类标识 由PsnTransferQuerySubAccount获取 
        public string cashRemitCode { get; set; }
        ///转账币种 钞汇/卷类标识为空就传账户币种还有添加查询条件
        public string currencyCode { get; set; }
        ///通过PsnTransferModifyTransferQuerySubAccount获取 账户ID PsnTransferModifyTransferQuerySubAccount
        public string sequenceNumber { get; set; }
        ///活期一本通查询明细返回的账户加密账号PsnOdTransferAccountDetailQuery为改名前账户
        public string encryptedAccountNumber { get; set; }
        /// accountId
        public string accountId { get; set; }
    }
}
