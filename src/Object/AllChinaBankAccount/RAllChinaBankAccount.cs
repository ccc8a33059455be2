/*
 * Shapes the JSON reply for an account-list query: a header plus responses, each with method, id,
 * status, an error and a list of results. error starts as null, so a reply without an error object
 * reads as success.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using RALTAVIO;
namespace RALTAVIO.Object.AllChinaBankAccount
{
    public class RAllChinaBankAccount
    {
        public List<Response> response = new List<Response>();
        public Header header = new Header();
    }
    public class Response
    {
        public string method { get; set; }
        public string id { get; set; }
        public string status { get; set; }
        public Error error = null;
        public List<Result> result = new List<Result>();
    }
}
