/*
 * Data shapes for a server reply: RLSResponse echoes the method name and id. It carries either a
 * result or an error, and the error's type, code and message are all read as strings.
 */
using System;
using System.IO.IsolatedStorage;
using System.Collections.Generic;

namespace RALTAVIO.Object.AllChinaBankAccount
{
    public class Error
    {
        public string type { get; set; }
        public string message { get; set; }
        public string code { get; set; }
    }
    public class REWMessage
    {
        public string type { get; set; }
        public string code { get; set; }
        public string message { get; set; }
    }
    public class RLSResponse
    {
        public string method;
        public string id;
        public Result result { get; set; }
        public REWMessage error { get; set; }
    }

}
