/*
 * Reply to a password change: a response list that starts empty, plus a header.
 */
namespace RALTAVIO.Object.ModifyUserInfo
{
    using System;
    using System.Collections.Generic;

    public class IModifyRec
    {
        public List<MResponse> response = new List<MResponse>();
        public Header header = new Header();
    }
}
