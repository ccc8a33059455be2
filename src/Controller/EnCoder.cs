using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Security.Cryptography;
using System.Text;

namespace RALTAVIO.Controller
{
    public class EnCoder
    {
        /// <summary>
        /// Returns the Base64 text of the SHA-1 hash of input's UTF-8 bytes. The 20-byte hash
        /// always gives 28 characters.
        /// </summary>
        public static string Sha1Base64(string input)
        {
            Byte[] SourceBytes = Encoding.UTF8.GetBytes(input);
            Byte[] targetByte;
            SHA1 sha1 = new SHA1Managed();
            targetByte = sha1.ComputeHash(SourceBytes);
            return Convert.ToBase64String(targetByte);
        }
    }
}
