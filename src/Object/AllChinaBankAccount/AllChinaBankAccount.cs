/*
 * Defines the JSON shapes for account data: a flat Result record and the account-detail reply
 * RAccountDetail, with its response list, per-response result and list of detail rows. The raw
 * lowercase fields carry server strings. Capitalized properties such as BookBalance and
 * InterestRate derive display text from them and choose the format by currency code. Their setters
 * discard any assigned value, so the shown text always follows the raw field.
 */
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
    /// A flat account record; every member is a string exactly as received.
    /// </summary>
    public class Result
    {
        /// <summary>
        /// ==========definition of result element start
        /// 综合账户签约状态
        /// </summary>
        /// 账户币种 
        public string currencyCode { get; set; }
        /// 客户号,当一个客户有多个信用卡时需要使用
        public string customerId { get; set; }
        /// 账户的网银所属机构,目前只有一级分行，内容为0
        public string branchId { get; set; }
        /// 银行账户
        public string accountNumber { get; set; }
        /// 账户编号
        public string accountId { get; set; }
        /// 持卡人姓名
        public string accountName { get; set; }
        /// 账户类型 116-信用卡
        public string accountType { get; set; }
        /// 别名
        public string nickName { get; set; }
        /// 账户状态1
        public string accountStatus { get; set; }
        /// 账户内部序号
        public string accountIbkNum { get; set; }
        /// 分行名称
        public string branchName { get; set; }
        /// 卡片描述
        public string cardDescription { get; set; }
        /// 是否有老卡标识
        public string hasOldAccountFlag { get; set; }
        /// 币种代码
        public string currencyCode2 { get; set; }
        /// 卡片描述编码
        public string cardDescriptionCode { get; set; }
    }
    /// <summary>
    ///  ==========账户详情返回报文
    /// </summary>
    public class RAccountDetail
    {
        /// <summary>
        /// Starts as an empty list rather than null, and header starts as a new Header.
        /// </summary>
        public List<ResponseR> response = new List<ResponseR>();
        /// header
        public Header header = new Header();

    }
    /// <summary>
    /// response
    /// </summary>
    public class ResponseR
    {
        /// method
        public string method { get; set; }
        /// id
        public string id { get; set; }
        /// status
        public string status { get; set; }
        /// result
        public ResultR result = new ResultR();
        /// error
        public Error error;

    }
    /// <summary>
    /// result
    /// </summary>
    public class ResultR
    {
        /// 账户类型R1
        public string accountType { get; set; }
        /// 账户状态R1
        public string accountStatus { get; set; }
        /// 账户明细列表R1
        public List<AccountDetaiList> accountDetaiList = new List<AccountDetaiList>();

    }
    /// <summary>
    /// 账户明细列表
    /// </summary>
    public class AccountDetaiList
    {
        /// 账户类型R2  004-活期 102-定期 109-通知
        public string type { get; set; }
        /// status R2 1-正常 2-挂失 3-现金账户 4-销户 5-冻结 6-休眠
        public string status { get; set; }
        /// 币种R2
        public string currencyCode { get; set; }
        /// 钞汇标识
        public string cashRemit { get; set; }
        /// 卷号
        public string volumeNumber { get; set; }
        /// 存期
        public string cdPeriod { get; set; }
        /// <summary>
        /// For type 110, a period of 1 becomes 01. Every other value and every other type passes
        /// through unchanged, null included.
        /// </summary>
        public string CdPeriod
        {
            get
            {
                if (type == "110")
                {
                    if (cdPeriod == "1")
                    {
                        return "01";
                    }
                    return cdPeriod;
                }
                return cdPeriod;
            }
            // Assignments are discarded; the value always comes from cdPeriod.
            set { }
        }
        /// 转存类型
        public string convertType { get; set; }
        /// 凭证号
        public string cdNumber { get; set; }
        /// 账户余额
        public string bookBalance { get; set; }
        /// <summary>
        /// Null gives an empty string. Otherwise the value is parsed and formatted with N, which
        /// adds group separators and two decimals according to the current culture. With en-US
        /// formatting, 1234.5 becomes 1,234.50; for currency 027 the .00 is removed, so 1234 shows
        /// as 1,234. A non-numeric value makes double.Parse throw FormatException.
        /// </summary>
        public string BookBalance
        {
            get
            {
                if (bookBalance == null)
                {
                    return "";
                }
                if (currencyCode == "027")
                {
                    // Replace removes .00 wherever it appears in the formatted text; under en-US
                    // that is only the fraction.
                    return double.Parse(bookBalance.ToString()).ToString("N").Replace(".00", "");
                }
                else
                {
                    return double.Parse(bookBalance.ToString()).ToString("N");
                }
            }
            set { }
        }
        /// 可用余额
        public string availableBalance { get; set; }
        /// 可用余额带逗号
        public string AvailableBalance
        {
            get
            {

                // Follows the same rule as BookBalance, applied to availableBalance.
                if (availableBalance == null)
                {
                    return "";
                }
                if (currencyCode == "027")
                {
                    return double.Parse(availableBalance.ToString()).ToString("N").Replace(".00", "");
                }
                else
                {
                    return double.Parse(availableBalance.ToString()).ToString("N");
                }
            }
            set { }
        }

        /// 开户日期
        public string openDate { get; set; }
        /// 当日余额
        public string monthBalance { get; set; }
        public string MonthBalance
        {
            get
            {
                if (monthBalance == null)
                {
                    return "";
                }
                if (currencyCode == "027")
                {
                    // Also removes the minus sign, so -50 shows as 50.00, or as 50 for currency
                    // 027.
                    return double.Parse(monthBalance.ToString()).ToString("N").Replace(".00", "").Replace("-", "");
                }
                else
                {
                    return double.Parse(monthBalance.ToString()).ToString("N").Replace("-", "");
                }
            }
            set { }
        }
        /// 利息终止日
        public string interestEndDate { get; set; }
        /// 利率
        public string interestRate { get; set; }
        public string InterestRate
        {
            get
            {
                if (interestRate == null)
                {
                    return "";
                }
                // Currency 001 shows two decimals and all others four: 2.25 gives 2.25% or
                // 2.2500%.
                if (currencyCode == "001")
                {
                    return double.Parse(interestRate.ToString()).ToString("0.00") + "%";
                }
                else
                {
                    return double.Parse(interestRate.ToString()).ToString("0.0000") + "%";
                }
            }
            set { }
        }
        /// 利息起始日
        public string interestStartsDate { get; set; }
        /// 起息日
        public string settlementDate { get; set; }

        /// 账户状态
        public string accountStatus { get; set; }


    }
}
