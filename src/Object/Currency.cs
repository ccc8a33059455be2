/*
 * Pairs a currency code with the name shown for it.
 */
using System;

namespace RALTAVIO.Object
{
    //币种
    public class Currency
    {
        public string code { get; set; }
        public string name { get; set; }
    }
}
