/*
 * Pairs a cash-remit code with the name shown for it.
 */
using System;
using System.Runtime.Serialization.Json;

namespace RALTAVIO.Object
{
    public class CashRemit
    {
        public string code { get; set; }
        public string name { get; set; }
    }
    
}
