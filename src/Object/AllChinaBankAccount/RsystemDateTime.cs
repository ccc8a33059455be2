/*
 * Whole reply: a response list that starts empty, plus a header.
 */
namespace RALTAVIO.Object.AllChinaBankAccount
{
    using System;
    using System.Collections.Generic;

    public class RsystemDateTime
    {
        public List<RsResponse> response = new List<RsResponse>();
        public Header header = new Header();
    }
}
