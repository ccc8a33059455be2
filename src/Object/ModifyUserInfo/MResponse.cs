/*
 * One entry of a password-change reply: method, id, status, an empty result and an error part.
 */
namespace RALTAVIO.Object.ModifyUserInfo
{
    using System;

    public class MResponse
    {
        public string method
        {
            get;
            set;
        }
        public string id { get; set; }
        public string status { get; set; }
        public Result result = new Result();
        public Error error = new Error();
    }
}
