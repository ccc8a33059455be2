/*
 * Request body for the transfer detail query, serialized to JSON with one request entry.
 */
using System;
using System.Collections.Generic;


namespace RALTAVIO.Object.AllChinaBankAccount
{
    public class STransferDetail
    {
        #region private parameter
        #endregion

        #region public parameter
        public List<STRequest> request = new List<STRequest>();

        public Header header = new Header();
        #endregion

        #region basic methods
        /// <summary>
        /// Adding one STRequest here means request[0] always exists, so callers can set its fields
        /// directly.
        /// </summary>
        public STransferDetail()
        {
            STRequest str = new STRequest();
            request.Add(str);
        }
        #endregion
    }

    public class STRequest
    {
        public string conversationId { get; set; }

        public string method = "PsnAccountQueryTransferDetail";

        public string id = "18";

        public STParams @params = new STParams();
    }

    public class STParams
    {
        public string accountId { get; set; }

        public string startDate { get; set; }

        public string endDate { get; set; }

        /// <summary>
        /// Fixed defaults are sent unless a caller overrides them: currency 001, cashRemit 00, the
        /// first page from index 0 with 10 rows per page, and _refresh as the string false.
        /// </summary>
        public string currency = "001";

        public string cashRemit = "00";

        public int currentIndex = 0;

        public string _refresh = "false";

        public int pageSize = 10;
    }
}
