/*
 * Result part of a reply, carrying one DateTime in dateTme.
 */
namespace RALTAVIO.Object.AllChinaBankAccount
{
    using System;

    public class RsResult
    {
        public DateTime dateTme { get; set; }
    }
}
