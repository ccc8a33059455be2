/*
 * Data shapes for a logout reply. Unlike error, result starts as null, and Result declares no
 * members, so a reply can only be checked through status and error.
 */
using System;
using System.Collections.Generic;

namespace RALTAVIO.Object.Logout
{
    public class RLogout
    {

        public List<Response> response = new List<Response>();

        public Header header = new Header();
      
    }

    public class Response
    {
        public string method { get; set; }
        public string id { get; set; }
        public string status { get; set; }
        public Result result;
        public Error error = new Error();
    }

    public class Result
    {
    }
}
