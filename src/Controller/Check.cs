/*
 * Validates user input with regular expressions. checkString wraps a single pattern test in
 * numeric status codes, and checkMoneyString returns a plain bool. checkSimplePasswd runs a fixed
 * sequence of tests and returns the code of the first one that applies, giving 0 only when no
 * simple-password rule fires. eightSimplePasswd adds the paired-digit tests for eight-character
 * passwords.
 */
using System;
using System.Windows;
using System.Text.RegularExpressions;

namespace RALTAVIO.Controller
{
    /// <summary>
    /// 输入校验
    /// </summary>
    public class Check
    {
        #region ==========正则表达式
        public static string visibleCharRegEx = "^[^\\s]{6,20}$";
        /// <summary>
        /// Accepts 6 to 20 characters, each either in the printable ASCII range 0x21–0x7E or in
        /// 0x80–0xFF; Chinese characters, for example, fail.
        /// </summary>
        private static string nobanjiao = "^[\\x21-\\x7e\\x80-\\xff]{6,20}$";
        public static string[] NUSEQENCE = new string[] { "0123456789", "1234567890", "9876543210", "0987654321" };
        public static string[] DICTIONARY = new string[] { "abcdefghijklmnopqrstuvwxyz", "ABCDEFGHIJKLMNOPQRSTUVWXYZ", "zyxwvutsrqponmlkjihgfedcba", "ZYXWVUTSRQPONMLKJIHGFEDCBA" };
        public static string containsNuOrLetRegEx = "[\\da-zA-Z]";
        public static string lettersRegEx = "^[a-zA-Z]{8,20}$";
        /// <summary>
        /// Joined with a repeat count by checkSimplePasswd. For an 8-character password it becomes
        /// ([^\s])\1{7}, which matches only when all eight characters are the same.
        /// </summary>
        private static string pre_repeatRegEx = "([^\\s])\\1{";
        private static string suffix_repeatRegEx = "}";
        public static string numberRegEx = "^[\\d]{8,20}$";
        /// <summary>
        /// Matches ascending runs of doubled digits such as 00112233, or two blocks of four such as
        /// 00001111. The Desc pattern below covers descending forms such as 99887766.
        /// </summary>
        private static string seriecRepeatRegEx = "0{2}1{2}2{2}3{2}|1{2}2{2}3{2}4{2}|2{2}3{2}4{2}5{2}|3{2}4{2}5{2}6{2}|4{2}5{2}6{2}7{2}|5{2}6{2}7{2}8{2}|6{2}7{2}8{2}9{2}|7{2}8{2}9{2}0{2}|0{4}1{4}|1{4}2{4}|2{4}3{4}|3{4}4{4}|4{4}5{4}|5{4}6{4}|6{4}7{4}|7{4}8{4}|8{4}9{4}|9{4}0{4}";
        private static string seriecRepeatRegExDesc = "0{2}9{2}8{2}7{2}|9{2}8{2}7{2}6{2}|8{2}7{2}6{2}5{2}|7{2}6{2}5{2}4{2}|6{2}5{2}4{2}3{2}|5{2}4{2}3{2}2{2}|4{2}3{2}2{2}1{2}|3{2}2{2}1{2}0{2}|0{4}9{4}|9{4}8{4}|8{4}7{4}|7{4}6{4}|6{4}5{4}|5{4}4{4}|4{4}3{4}|3{4}2{4}|2{4}1{4}|1{4}0{4}";
        /// <summary>
        /// Accepts 1 to 11 digits with no decimal point. The lookahead rejects all-zero values, so
        /// 0 and 000 fail while 500 passes.
        /// </summary>
        public static string japanAmountRegEx = "(?!^0*(\\.0{1,2})?$)^\\d{1,11}?$";
        /// <summary>
        /// Allows zero and up to two decimal places: 0, 0.5 and 12345678901.99 pass, while 1.234
        /// fails.
        /// </summary>
        public static string canInputZeroMoney = "^\\d{1,11}(\\.\\d{1,2})?$";
        #endregion

        #region ==========金额校验
        /// <summary>
        /// 金额校验
        /// </summary>
        public static bool checkMoneyString(string source, string regEx)
        {
            // A new Regex is built on each call; a null source makes IsMatch throw
            // ArgumentNullException.
            Regex regex = new Regex(regEx);
            if (regex.IsMatch(source))
            {
                return true;
            }
            return false;
        }
        #endregion

        #region ==========简单密码校验
        /// <summary>
        /// 简单密码校验
        /// </summary>
        public static int checkSimplePasswd(string passwd, string idNu, string mobileDN)
        {
            // The checks run in this order, and the first one that applies decides the code; a
            // passwd equal to mobileDN gives -6 even if later rules would also fire.
            if (passwd.Equals(mobileDN))
            {
                return -6;
            }
            // An empty passwd is found at index 0 of any idNu, so it returns 2 here.
            if (idNu.IndexOf(passwd) != -1)
            {
                return 2;
            }
            if (checkString(passwd, visibleCharRegEx, false) != 1)
            {
                return -4;
            }
            if (checkString(passwd, nobanjiao, false) != 1)
            {
                return 6;
            }
            // Only passwords with at least one ASCII digit or letter go on; all others end with
            // -5.
            if (checkString(passwd, containsNuOrLetRegEx, false) == 1)
            {
                int length = passwd.Length;
                // With length 10 the pattern is ([^\s])\1{9}: one character followed by nine
                // copies of it, so the whole password must be one repeated character to return 1.
                string repeatRegEx = pre_repeatRegEx + (length - 1) + suffix_repeatRegEx;
                if (checkString(passwd, repeatRegEx, false) == 1)
                {
                    return 1;
                }
                if (checkString(passwd, lettersRegEx, false) == 1)
                {
                    int index = 0;
                    // The loop stops at the first alphabet that contains passwd. Index then holds
                    // that hit, or otherwise the -1 from the last alphabet. For abcdefgh the first
                    // entry matches, giving 3.
                    for (int i = 0; i < DICTIONARY.Length; i++)
                    {
                        index = DICTIONARY[i].IndexOf(passwd);
                        if (index != -1)
                        {
                            break;
                        }
                    }
                    if (index != -1)
                    {
                        return 3;
                    }
                    return 0;
                }
                if (checkString(passwd, numberRegEx, false) == 1)
                {
                    int index = 0;
                    for (int i = 0; i < NUSEQENCE.Length; i++)
                    {
                        // The same search runs over the digit sequences; 12345678 is found in
                        // 0123456789 and returns 4.
                        index = NUSEQENCE[i].IndexOf(passwd);
                        if (index != -1)
                        {
                            break;
                        }
                    }
                    if (index != -1)
                    {
                        return 4;
                    }
                    // Eight-digit passwords that are not a straight run still get the paired-digit
                    // test; 11223344, for example, returns 5.
                    if (length == 8)
                    {
                        return eightSimplePasswd(passwd);
                    }
                    return 0;
                }
                // Mixed digits and letters of length 8 get the same test; every other length
                // returns 0.
                if (length == 8)
                {
                    return eightSimplePasswd(passwd);
                }
                return 0;
            }
            return -5;
        }

        private static int eightSimplePasswd(string ePasswd)
        {
            if (checkString(ePasswd, seriecRepeatRegEx, false) == 1 || checkString(ePasswd, seriecRepeatRegExDesc, false) == 1)
            {
                return 5;
            }
            return 0;
        }
        #endregion

        #region ==========字符串校验
        /// <summary>
        /// 字符串校验
        /// </summary>
        public static int checkString(string source, string regEx, bool isSentive)
        {
            // Returns -1 for a null source, -2 for a null or empty pattern, 1 on a match and -3
            // otherwise; checkSimplePasswd compares the result against 1.
            if (source == null)
            {
                return -1;
            }
            if (regEx == null || regEx.Equals(""))
            {
                return -2;
            }
            Regex regex = new Regex(regEx);
            if (regex.IsMatch(source))
            {
                return 1;
            }
            return -3;
        }
        #endregion
    }
}
