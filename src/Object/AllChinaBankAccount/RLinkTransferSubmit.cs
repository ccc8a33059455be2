/*
 * Holds the reply to a transfer submission as parsed from JSON: a header and a list of responses,
 * each with method, id, status, a result and an optional error. RLResult keeps every value as the
 * raw string from the reply. It adds the capitalized properties Amount, CommissionCharge and
 * Postage, which turn a raw number into display text in "N" format, with two decimals and the
 * current culture's group separators. When currency is "027", those properties also drop the ".00"
 * of whole numbers. Their setters ignore any value, so the text is always computed from the raw
 * field.
 */
using System;
using System.Collections.Generic;

namespace RALTAVIO.Object.AllChinaBankAccount
{
   #region 他行收款人转账
    /// <summary>
    /// TradeSucceed deserializes its page parameter into this type and binds response[0].result.
    /// </summary>
    public class RLinkTransferSubmit
    {
        public List<RLResponse> response = new List<RLResponse>();
        public Header header = new Header();
    }
    public class RLResponse
    {
        private String _method;
        public String method
        {
            get { return _method; }
            set { _method = value; }
        }

        private String _id;
        public String id
        {
            get { return _id; }
            set { _id = value; }
        }
        private String _status;
        public String status
        {
            get { return _status; }
            set { _status = value; }
        }
        /// <summary>
        /// result starts as an empty object; error has no initializer and stays null unless the
        /// reply carries one.
        /// </summary>
        public RLResult result = new RLResult();
        public Error error;
    }
    public class RLResult
    {
        private String _currency;
        public String currency
        {
            get { return _currency; }
            set { _currency = value; }
        }
        private String _status;
        public String status
        {
            get { return _status; }
            set { _status = value; }
        }
        private String _transactionId;
        public String transactionId
        {
            get { return _transactionId; }
            set { _transactionId = value; }
        }
        private String _amount;
        public String amount
        {
            get { return _amount; }
            set { _amount = value; }
        }
        /// <summary>
        /// The minus sign is removed before parsing, so the amount is always shown without a sign.
        /// Example: "-1234.5" becomes "1234.5" and then "1,234.50"; with currency "027", "-1200"
        /// gives "1,200". A null amount gives an empty string, and any other text that is not a
        /// number makes double.Parse throw.
        /// </summary>
        public String Amount
        {
            get 
            {
                if (amount == null)
                {
                    return "";
                }
                String s = amount.ToString().Replace("-","");
                if (currency == "027")
                {
                    return double.Parse(s.ToString()).ToString("N").Replace(".00", "");
                }
                else
                {
                    return double.Parse(s.ToString()).ToString("N");
                }
            }
            set { }
        }
        private String _batSeq;
        public String batSeq
        {
            get { return _batSeq; }
            set { _batSeq = value; }
        }
        private String _commissionCharge;
        public String commissionCharge
        {
            get { return _commissionCharge; }
            set { _commissionCharge = value; }
        }
        /// <summary>
        /// Unlike Amount, a null or "-" value gives null rather than an empty string, and a minus
        /// sign is kept. Example: "12.5" gives "12.50", and with currency "027", "30" gives "30".
        /// </summary>
        public String CommissionCharge
        {
            get
            {
                if (commissionCharge == null || commissionCharge == "-")
                {
                    return null;
                }
                else
                {
                    if (currency == "027")
                    {
                        return double.Parse(commissionCharge.ToString()).ToString("N").Replace(".00", "");
                    }
                    else
                    {
                        return double.Parse(commissionCharge.ToString()).ToString("N");
                    }
                }
            }
            set { }
        }
        private String _furInfo;
        public String furInfo
        {
            get { return _furInfo; }
            set { _furInfo = value; }
        }
        private String _postage;
        public String postage
        {
            get { return _postage; }
            set { _postage = value; }
        }
        /// <summary>
        /// Follows the same rules as CommissionCharge: null or "-" gives null, otherwise the parsed
        /// value in "N" format, with ".00" dropped for currency "027".
        /// </summary>
        public String Postage
        {
            get
            {
                if (postage == null || postage == "-")
                {
                    return null;
                }
                else
                {
                    if (currency == "027")
                    {
                        return double.Parse(postage.ToString()).ToString("N").Replace(".00", "");
                    }
                    else
                    {
                        return double.Parse(postage.ToString()).ToString("N");
                    }
                }
            }
            set { }
        }
        private String _cashRemit;
        public String cashRemit
        {
            get { return _cashRemit; }
            set { _cashRemit = value; }
        }
        private String _fromAccountType;
        public String fromAccountType
        {
            get { return _fromAccountType; }
            set { _fromAccountType = value; }
        }
        private String _fromAccountNumber;
        public String fromAccountNumber
        {
            get { return _fromAccountNumber; }
            set { _fromAccountNumber = value; }
        }
        private String _fromAccountNickname;
        public String fromAccountNickname
        {
            get { return _fromAccountNickname; }
            set { _fromAccountNickname = value; }
        }
        private String _fromAccountIbknum;
        public String fromAccountIbknum
        {
            get { return _fromAccountIbknum; }
            set { _fromAccountIbknum = value; }
        }
        private String _toAccountType;
        public String toAccountType
        {
            get { return _toAccountType; }
            set { _toAccountType = value; }
        }
        private String _toAccountNumber;
        public String toAccountNumber
        {
            get { return _toAccountNumber; }
            set { _toAccountNumber = value; }
        }
        private String _toAccountNickname;
        public String toAccountNickname
        {
            get { return _toAccountNickname; }
            set { _toAccountNickname = value; }
        }
        private String _toAccountIbknum;
        public String toAccountIbknum
        {
            get { return _toAccountIbknum; }
            set { _toAccountIbknum = value; }
        }
        private String _needCount;
        public String needCount
        {
            get { return _needCount; }
            set { _needCount = value; }
        }
    }
   #endregion
}
