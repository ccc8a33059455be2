/*
 * One reply entry: method, id and status strings, a date-time result and an error part, both
 * objects created empty.
 */
namespace RALTAVIO.Object.AllChinaBankAccount
{
    using System;

    public class RsResponse
    {
        public string method
        {
            get;
            set;
        }
        public string id { get; set; }
        public string status { get; set; }
        public RsResult result = new RsResult();
        public Error error = new Error();
    }
}
