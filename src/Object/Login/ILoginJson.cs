/*
 * Defines the JSON login request. Constructing ILogin adds one Request with method LoginWP7 and id
 * 1. Its Params hold the login name, password and validation characters, which the caller fills
 * in, plus segment set to 1 unless changed.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using RALTAVIO;
namespace RALTAVIO.Object.login
{
    public class ILogin
    {
        public List<Request> request = new List<Request>();
        public Header header = new Header();
        public ILogin()
        {
            Request reqest = new Request();
            request.Add(reqest);
        }
    }
    public class Request
    {
        public string method = "LoginWP7";
        public string id = "1";
        /// <summary>
        /// The field @params is written as "params"; params alone is a C# keyword.
        /// </summary>
        public Params @params = new Params();
    }

    public class Params
    {
        public string loginName { get; set; }
        public string password { get; set; }
        public string validationChar { get; set; }
        public string segment = "1";
    }
}
