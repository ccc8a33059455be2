using System;
using System.Collections.Generic;

namespace RALTAVIO.Object.AllChinaBankAccount
{
    #region 发送
   public class SAccountDetail
    {
        public List<Request> request = new List<Request>();
        public Header header = new Header();

        /// <summary>
        /// The one element added here is what callers reach through request[0]; without it that
        /// index would throw.
        /// </summary>
        public SAccountDetail()
        {
            Request childRequest = new Request();
            request.Add(childRequest);  
        }
    }
    public class Request
    {
        public String method = "PsnAccountQueryAccountDetail";

        public String id = "2";
        public Params @params = new Params();
    }
    /// <summary>
    /// accountId stays null until a caller sets it.
    /// </summary>
    public class Params
    {
        private String _accountId;
        public String accountId
        {
            get { return _accountId; }
            set { _accountId = value; }
        }
    }
    #endregion

    #region 响应
    public class RTransferDetail
    {
        public List<TResponse> response = new List<TResponse>();
        public Header header = new Header();
    }

    public class TResponse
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
        public TResult result = new TResult();
        public Error error;
    }

    public class TResult
    {
        private String _recordNumber;
        public String recordNumber
        {
            get { return _recordNumber; }
            set { _recordNumber = value; }
        }
        public List<TList> List = new List<TList>();
    }
    public class TList
    {
        private String _currency;
        public String currency
        {
            get { return _currency; }
            set { _currency = value; }
        }
        private String _balance;
        public String balance
        {
            get { return _balance; }
            set { _balance = value; }
        }
        /// <summary>
        /// Balance keeps its sign. Example: "-1234.5" gives "-1,234.50"; with currency "027", "500"
        /// gives "500". A null balance gives an empty string.
        /// </summary>
        public String Balance
        {
            get 
            {
                if (balance == null)
                {
                    return "";
                }
                if (currency == "027")
                {
                    return double.Parse(balance.ToString()).ToString("N").Replace(".00", "");
                }
                else
                {
                    return double.Parse(balance.ToString()).ToString("N");
                }
            }
            set { }
        }
        private String _amount;
        public String amount
        {
            get { return _amount; }
            set { _amount = value; }
        }
        /// <summary>
        /// The minus sign is removed after formatting, unlike RLResult.Amount, which removes it
        /// before parsing; both end up unsigned. Example: "-1200" gives "-1,200.00" and then
        /// "1,200.00", or "1,200" for currency "027".
        /// </summary>
        public String Amount
        {
            get {
                if (amount == null)
                {
                    return "";
                }
                if (currency == "027")
                {
                    return double.Parse(amount.ToString()).ToString("N").Replace(".00", "").Replace("-", "");
                }
                else
                {
                    return double.Parse(amount.ToString()).ToString("N").Replace("-", "");
                }
            }
            set { }
        }
        private String _paymentDate;
        public String paymentDate
        {
            get { return _paymentDate; }
            set { _paymentDate = value; }
        }
        private String _cashRemit;
        public String cashRemit
        {
            get { return _cashRemit; }
            set { _cashRemit = value; }
        }
        private String _chargeBack;
        public String chargeBack
        {
            get { return _chargeBack; }
            set { _chargeBack = value; }
        }
        private String _businessDigest;
        public String businessDigest
        {
            get { return _businessDigest; }
            set { _businessDigest = value; }
        }
    }
    #endregion
}
