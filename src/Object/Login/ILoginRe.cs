/*
 * Data shapes for a login reply: a header plus a list of responses. Each response carries method,
 * id and status, a result with the customer's details, and an error object. Every object and list
 * field starts as a new empty instance, so it is non-null before any values are filled in.
 */
using System;
using System.Collections.Generic;

namespace RALTAVIO.Object.login
{
    public class ILoginRec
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
        public Error error = new Error();

    }

    public class Result
    {
        public string customerId { get; set; }
        public string loginHint { get; set; }
        public string name { get; set; }
        public string loginStatus { get; set; }
        public string mobile { get; set; }
        public string identityNumber { get; set; }
    }

}
