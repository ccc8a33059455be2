/*
 * Error part of a reply: message, type and code strings, null until set.
 */
namespace RALTAVIO.Object
{
    using System;

    public class Error
    {
        public string message { get; set; }
        public string type { get; set; }
        public string code { get; set; }
    }
}
