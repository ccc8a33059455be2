/*
 * Holds the locale sent with requests, set to ZH_cn on construction.
 */
using System;
using System.IO.IsolatedStorage;

namespace RALTAVIO.Object
{
    public class Header
    {
        public string local {get; set;}
        public Header()
        {
            local = "ZH_cn";
        }
    }
}
