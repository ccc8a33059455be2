/*
 * Keeps app-wide state in static fields that pages share: transfer and account objects, the
 * session id, the home page path and lookup lists. App saves and restores Queryjyxq, segmentId and
 * homepageUrl across deactivation. GetStringFromResource reads embedded text resources. It also
 * loads Currency.json into changeCurrency during type initialization, so a missing or malformed
 * file fails on the first use of ManagementData.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Resources;
using System.IO;

namespace RALTAVIO.Controller
{
    public class ManagementData
    {
        #region 转账
        /// <summary>
        /// Created empty at startup; App.Application_Activated may replace it with the saved value
        /// or with null.
        /// </summary>
        public static Object.AllChinaBankAccount.STransferDetail Queryjyxq = new Object.AllChinaBankAccount.STransferDetail();
        #endregion
        #region 综合账户
        /// <summary>
        /// A shared instance that pages can fill and read; it starts as an empty object rather than
        /// null.
        /// </summary>
        public static Object.AllChinaBankAccount.RAllChinaBankAccount zhglzz = new Object.AllChinaBankAccount.RAllChinaBankAccount();
        #endregion
        #region 综合账户提交
        /// <summary>
        /// Its constructor already adds one request entry, so Submit.request[0].@params is ready to
        /// fill.
        /// </summary>
        public static Object.AllChinaBankAccount.SLinkTransferSubmit Submit = new Object.AllChinaBankAccount.SLinkTransferSubmit();
        #endregion
        #region 账户详情
        /// <summary>
        /// Starts with an empty response list and a new header rather than null.
        /// </summary>
        public static Object.AllChinaBankAccount.RAccountDetail Detail = new Object.AllChinaBankAccount.RAccountDetail();
        #endregion

        #region ==========SessionID
        /// <summary>
        /// SessionID
        /// </summary>
        public static string segmentId = "";

        #endregion

        #region ==========首页路径
        /// <summary>
        /// 首页路径
        /// </summary>
        public static string homepageUrl = "";

        #endregion

        #region ==========根据资源文件读取内容
        /// <summary>
        /// 根据资源文件读取内容
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static string GetStringFromResource(string fileName)
        {
            // Paths take the "/RALTAVIO;component/..." form. GetResourceStream returns null for an
            // unknown path, and reading info.Stream then throws NullReferenceException.
            StreamResourceInfo info = Application.GetResourceStream(new Uri(fileName, UriKind.Relative));
            // Disposing the reader also closes the resource stream.
            using (TextReader reader = new StreamReader(info.Stream))
            {
                return reader.ReadToEnd();
            }
        }
        #endregion

        #region    币种
        /// <summary>
        /// 币种
        /// </summary>
        public static List<Object.Currency> changeCurrency = jsonAnalysis.Deserialize<List<Object.Currency>>(GetStringFromResource("/RALTAVIO;component/Object/Currency.json"));

        #endregion

        #region  钞汇
        /// <summary>
        /// 钞汇
        /// </summary>
        public static List<Object.CashRemit> changeCashRemit = new List<Object.CashRemit>//钞汇
        { 
            new Object.CashRemit{code="00" ,name="-"},
            new Object.CashRemit{code="01" ,name="现钞"},
            new Object.CashRemit{ code="02" ,name="现汇"}
        };
        #endregion

        #region =========定需要返回登录界面的errorcode
        /// <summary>
        /// 定需要返回登录界面的errorcode
        /// </summary>
        public static List<string> errorcode = new List<string>
        { 
            "role.invalid_user",
            "role.invalid_user",
            "validation.session_invalid",
            "validation.session_timeout",
            "validation.resubmit_same_session",
            "otp.token.not.appBind",
            "otp.token.lock",
            "otp.token.forbidden",
            "otp.token.reportLoss",
            "validation.login_blacklist",
            "validation.login_lock",
            "validation.login_service_stop",
            "role.user_has_not_right_status1",
            "role.user_has_not_right_status2",
            "acctpay.user.timeout"
        };
        #endregion

    }
}
