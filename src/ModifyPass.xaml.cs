/*
 * Runs a forced password change: the page checks the old, new and confirm entries locally, then
 * chains four server calls, each started from the reply to the one before. A conversation id is
 * created, a token is fetched for it, the three entries are submitted after each goes through
 * EnCoder.Sha1Base64, and login info for ID is then queried so the user can be sent to the welcome
 * page. All five WebHttp clients share one OnError, OnReceive and OnConnectionTimeout handler, so
 * OnReceive tells replies apart by the method name inside the JSON text. The Back key never leaves
 * the page normally; after confirmation it logs out and returns to the main page.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using System.ComponentModel;

namespace RALTAVIO
{
    public partial class ModifyPass : PhoneApplicationPage
    {
        /// <summary>
        /// Request for the password change itself; its conversationId, the three encoded passwords
        /// and the token are filled in just before it is sent, once the token reply arrives.
        /// </summary>
        RALTAVIO.Object.ModifyUserInfo.IModifyPass imodiPA = new RALTAVIO.Object.ModifyUserInfo.IModifyPass();
        RALTAVIO.Object.ModifyUserInfo.RModifyPass rmodiPA = new RALTAVIO.Object.ModifyUserInfo.RModifyPass();
        /// <summary>
        /// Sent without changes to open a conversation; the reply's result becomes conversationID.
        /// </summary>
        RALTAVIO.Object.AllChinaBankAccount.SCreatConversation sconversation = new RALTAVIO.Object.AllChinaBankAccount.SCreatConversation();
        RALTAVIO.Object.AllChinaBankAccount.RCreatConversation rconversation = new RALTAVIO.Object.AllChinaBankAccount.RCreatConversation();
        /// <summary>
        /// Reused for every token request; its conversationId is overwritten with the current
        /// conversationID before each send.
        /// </summary>
        RALTAVIO.Object.AllChinaBankAccount.SGetTokenId stoken = new RALTAVIO.Object.AllChinaBankAccount.SGetTokenId();
        RALTAVIO.Object.AllChinaBankAccount.RGetTokenId rtoken = new RALTAVIO.Object.AllChinaBankAccount.RGetTokenId();
        //加入loginHint和Id字段,登录时使用其自动填入登录框中，修改密码页面使用其完成登录操作，最后对欢迎页面初始化
        private string loginHint = "";
        /// <summary>
        /// Used as the id of the login-info query after the password change succeeds; it stays
        /// empty when the query string has no ID key.
        /// </summary>
        private string ID = "";
        /// <summary>
        /// Set from the create-conversation reply and copied into both the token request and the
        /// password-change request, so those two calls share one conversation.
        /// </summary>
        public string conversationID = "";
        public string tokenID = "";
        /// <summary>
        /// Sent as-is both when the back-key exit is confirmed and when the final login-info query
        /// fails with a code outside ManagementData.errorcode.
        /// </summary>
        RALTAVIO.Object.Logout.ILogout logoutjs = new RALTAVIO.Object.Logout.ILogout();
        RALTAVIO.Object.Logout.RLogout logoutrc = new RALTAVIO.Object.Logout.RLogout();

        //记录当前用户的看手机号和证件号用于校验
        private string mobile = "";
        /// <summary>
        /// Together with mobile, passed to Check.checkSimplePasswd so the new password can be
        /// tested against the user's own data; both stay empty when their query keys are missing.
        /// </summary>
        private string identityNumber = "";

        /// <summary>
        /// Each client has its endpoint fixed here, so which client sends a request decides which
        /// server method handles it.
        /// </summary>
        RALTAVIO.Controller.WebHttp webH = new RALTAVIO.Controller.WebHttp(RALTAVIO.Controller.GetAppadress.str + "PsnSVRPasswordSetingWP7.do");
        RALTAVIO.Controller.WebHttp webq = new RALTAVIO.Controller.WebHttp(RALTAVIO.Controller.GetAppadress.str + "PSNCreatConversation.do");
        RALTAVIO.Controller.WebHttp webt = new RALTAVIO.Controller.WebHttp(RALTAVIO.Controller.GetAppadress.str + "PSNGetTokenId.do");
        RALTAVIO.Controller.WebHttp webl = new RALTAVIO.Controller.WebHttp(RALTAVIO.Controller.GetAppadress.str + "Logout.do");
        RALTAVIO.Controller.WebHttp webe = new RALTAVIO.Controller.WebHttp(RALTAVIO.Controller.GetAppadress.str + "PsnCommonQueryOprLoginInfo.do");
        public ModifyPass()
        {
            InitializeComponent();
            // Every client reports to the same three handlers, which is why OnReceive must look
            // inside the reply to know which call it answers.
            webH.OnError += new RALTAVIO.Controller.WebHttp.FireError(OnError);
            webH.OnReceive += OnReceive;
            webH.OnConnectionTimeout += new RALTAVIO.Controller.WebHttp.ConnectionTimeout(OnConnectionTimeout);
            webq.OnError += new RALTAVIO.Controller.WebHttp.FireError(OnError);
            webq.OnReceive += OnReceive;
            webq.OnConnectionTimeout += new RALTAVIO.Controller.WebHttp.ConnectionTimeout(OnConnectionTimeout);
            webt.OnError += new RALTAVIO.Controller.WebHttp.FireError(OnError);
            webt.OnReceive += OnReceive;
            webt.OnConnectionTimeout += new RALTAVIO.Controller.WebHttp.ConnectionTimeout(OnConnectionTimeout);
            webl.OnError += new RALTAVIO.Controller.WebHttp.FireError(OnError);
            webl.OnReceive += OnReceive;
            webl.OnConnectionTimeout += new RALTAVIO.Controller.WebHttp.ConnectionTimeout(OnConnectionTimeout);
            webe.OnError += new RALTAVIO.Controller.WebHttp.FireError(OnError);
            webe.OnReceive += OnReceive;
            webe.OnConnectionTimeout += new RALTAVIO.Controller.WebHttp.ConnectionTimeout(OnConnectionTimeout);
        }

        /// <summary>
        /// Copies the navigation query values into the page; any key that is absent leaves its
        /// field at the empty-string default. The customerId value goes into message, and
        /// btnSure_Click later compares the new password against that text.
        /// </summary>
        private void LayoutRoot_Loaded(object sender, RoutedEventArgs e)
        {
            if (NavigationContext.QueryString.Keys.Contains("customerId"))
            {
                message.Text = NavigationContext.QueryString["customerId"].ToString();
            }
            //获取loginHint
            if (NavigationContext.QueryString.Keys.Contains("loginHint"))
            {
                loginHint = NavigationContext.QueryString["loginHint"].ToString();
            }
            //获取ID
            if (NavigationContext.QueryString.Keys.Contains("ID"))
            {
                ID = NavigationContext.QueryString["ID"].ToString();
            }

            //获取当前用户mobile
            if (NavigationContext.QueryString.Keys.Contains("mobile"))
            {
                mobile = NavigationContext.QueryString["mobile"].ToString();
            }

            //获取当前用户的证件号
            if (NavigationContext.QueryString.Keys.Contains("identityNumber"))
            {
                identityNumber = NavigationContext.QueryString["identityNumber"].ToString();
            }
        }

        /// <summary>
        /// Starts the chain; the loading overlay shown here stays up until an error, a timeout, a
        /// failed reply or the last reply hides it or the page navigates away.
        /// </summary>
        private void GetConversationId()
        {
            SetLoadVisible(true);
            webq.DoHttpWebRequest(RALTAVIO.Controller.jsonAnalysis.Serialize(sconversation));
        }

        /// <summary>
        /// Called only from OnReceive after a conversation id has been stored, so the token is
        /// always requested for the conversation just created.
        /// </summary>
        private void GetTokenID()
        {
            stoken.request[0].conversationId = conversationID;
            webt.DoHttpWebRequest(RALTAVIO.Controller.jsonAnalysis.Serialize(stoken));
        }

        /// <summary>
        /// Network callbacks can arrive off the UI thread, so the message box and the overlay
        /// change are marshalled through the Dispatcher; hiding the overlay lets the user press the
        /// button again.
        /// </summary>
        private void OnError(Exception ex)
        {
            Dispatcher.BeginInvoke(delegate()
            {
                MessageBox.Show("服务器无法访问");
                SetLoadVisible(false);
            });
        }

        /// <summary>
        /// Dispatches each reply by searching its raw text for the method name, then deserializes
        /// it into the matching type. Every failed reply shows the server's message; when its code
        /// is in ManagementData.errorcode the page goes to MainPage, and otherwise the overlay is
        /// hidden and the user stays here.
        /// </summary>
        private void OnReceive(string str)
        {
            Dispatcher.BeginInvoke(delegate()
            {
                if (str.IndexOf("\"method\":\"PSNCreatConversation\"") >= 0)
                {
                    rconversation = RALTAVIO.Controller.jsonAnalysis.Deserialize<RALTAVIO.Object.AllChinaBankAccount.RCreatConversation>(str);
                    if (rconversation.response[0].error == null)
                    {
                        conversationID = rconversation.response[0].result;
                        // Success moves the chain on to the token request.
                        GetTokenID();
                    }
                    else
                    {
                        MessageBox.Show(rconversation.response[0].error.message);
                        if (RALTAVIO.Controller.ManagementData.errorcode.Contains(rconversation.response[0].error.code))
                        {
                            NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
                        }
                        else
                        {
                            SetLoadVisible(false);
                        }
                    }
                }
                if (str.IndexOf("\"method\":\"PSNGetTokenId\"") >= 0)
                {
                    rtoken = RALTAVIO.Controller.jsonAnalysis.Deserialize<RALTAVIO.Object.AllChinaBankAccount.RGetTokenId>(str);
                    if (rtoken.response[0].error == null)
                    {
                        tokenID = rtoken.response[0].result;
                        // The password controls are read again here, when the token arrives; each
                        // value is trimmed before encoding, matching the trimming done during
                        // validation.
                        imodiPA.request[0].conversationId = conversationID;
                        //oldPass转码
                        string oldPassEncod = RALTAVIO.Controller.EnCoder.Sha1Base64(OldPass.Password.Trim().ToString());
                        //newPass转码
                        string newPassEncod = RALTAVIO.Controller.EnCoder.Sha1Base64(NewPass.Password.Trim().ToString());
                        //newPass2转码
                        string newPass2Encod = RALTAVIO.Controller.EnCoder.Sha1Base64(ReNewPass.Password.Trim().ToString());

                        imodiPA.request[0].@params.oldPass = oldPassEncod;
                        imodiPA.request[0].@params.newPass = newPassEncod;
                        imodiPA.request[0].@params.newPass2 = newPass2Encod;
                        // The token from this reply travels with the encoded passwords in the same
                        // request.
                        imodiPA.request[0].@params.token = tokenID;
                        webH.DoHttpWebRequest(RALTAVIO.Controller.jsonAnalysis.Serialize(imodiPA));
                    }
                    else
                    {
                        MessageBox.Show(rtoken.response[0].error.message);
                        if (RALTAVIO.Controller.ManagementData.errorcode.Contains(rtoken.response[0].error.code))
                        {
                            NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
                        }
                        else
                        {
                            SetLoadVisible(false);
                        }
                    }
                }
                // A successful change leads to the login-info query, whose reply supplies the data
                // the welcome page needs.
                if (str.IndexOf("\"method\":\"PsnSVRPasswordSetingWP7\"") >= 0)
                {
                    rmodiPA = RALTAVIO.Controller.jsonAnalysis.Deserialize<RALTAVIO.Object.ModifyUserInfo.RModifyPass>(str);
                    if (rmodiPA.response[0].error == null)
                    {
                        RALTAVIO.Object.Login.IPsnCommonQueryOprLoginInfo iOprLogin = new RALTAVIO.Object.Login.IPsnCommonQueryOprLoginInfo();
                        iOprLogin.request[0].id = ID;
                        webe.DoHttpWebRequest(RALTAVIO.Controller.jsonAnalysis.Serialize(iOprLogin));
                    }
                    else
                    {
                        MessageBox.Show(rmodiPA.response[0].error.message);
                        if (RALTAVIO.Controller.ManagementData.errorcode.Contains(rmodiPA.response[0].error.code))
                        {
                            NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
                        }
                        else
                        {
                            SetLoadVisible(false);
                        }
                    }
                }
                if (str.IndexOf("\"method\":\"PsnCommonQueryOprLoginInfo\"") >= 0)
                {

                    RALTAVIO.Object.Login.RIPsnCommonQueryOprLoginInfo ioprlogin = RALTAVIO.Controller.jsonAnalysis.Deserialize<RALTAVIO.Object.Login.RIPsnCommonQueryOprLoginInfo>(str);

                    // The overlay is hidden before branching because this is the last reply of the
                    // chain.
                    SetLoadVisible(false);
                    if (ioprlogin.response[0].error == null)
                    {
                        // The customer name is free text, so it is escaped for the query.
                        NavigationService.Navigate(new Uri("/WelcomePage.xaml?loginDate=" + ioprlogin.response[0].result.lastLogin + "&customerName=" + Uri.EscapeDataString(ioprlogin.response[0].result.customerName) + "&loginHint=" + loginHint + "&segmentId=" + ioprlogin.response[0].result.segmentId + "&loginError=" + ioprlogin.response[0].result.loginErrorDate + "&gender=" + ioprlogin.response[0].result.gender, UriKind.Relative));
                    }
                    else
                    {
                        MessageBox.Show(ioprlogin.response[0].error.message);
                        if (RALTAVIO.Controller.ManagementData.errorcode.Contains(ioprlogin.response[0].error.code))
                        {
                            NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
                        }
                        else
                        {
                            SetLoadVisible(false);
                            // The logout request is sent and the page navigates at once without
                            // waiting for a reply; OnReceive has no branch for that reply.
                            webl.DoHttpWebRequest(RALTAVIO.Controller.jsonAnalysis.Serialize(logoutjs));
                            NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
                        }
                    }
                }
            });
        }

        

        private void OnConnectionTimeout()
        {
            // Same handling as OnError: show the message on the UI thread and hide the overlay so
            // another attempt is possible.
            Dispatcher.BeginInvoke(delegate()
                {
                    MessageBox.Show("连接服务器超时");
                    SetLoadVisible(false);
                });
        }

        /// <summary>
        /// Checks run in a fixed order and only the first failure is reported, with focus moved to
        /// the field to correct; a server request starts only when every check passes and
        /// checkSimplePasswd returns 0.
        /// </summary>
        private void btnSure_Click(object sender, EventArgs e)
        {
            

            string oldPass = OldPass.Password.Trim().ToString();
            string newPass = NewPass.Password.Trim().ToString();
            string newPass2 = ReNewPass.Password.Trim().ToString();            

            if (oldPass.Length == 0)
            {
                MessageBox.Show("请输入原密码！");
                OldPass.Focus();
            }
            else if (newPass.Length == 0)
            {
                MessageBox.Show("请输入新密码！");
                NewPass.Focus();
            }
            else if (newPass2.Length == 0)
            {
                MessageBox.Show("新输入确认密码！");
                ReNewPass.Focus();
            }
            else if (oldPass.Length < 6 || oldPass.Length > 20)
            {
                MessageBox.Show("旧密码长度应为6到20位，请重新输入！");
                OldPass.Focus();
            }
            else if (newPass.Length < 8 || newPass.Length > 20)
            {
                MessageBox.Show("新密码长度应为8到20位，请重新输入！");
                NewPass.Focus();
            }
            else if (oldPass == newPass)
            {
                MessageBox.Show("新密码和原密码不能相同，请重新输入！");
                NewPass.Focus();
            }
            else if (message.Text == newPass)
            {
                MessageBox.Show("密码不能与登录手机号或用户名相同，请重新输入！");
                NewPass.Focus();
            }
            else if (newPass != newPass2)
            {
                MessageBox.Show("新密码和确认密码不一致，请重新输入！");
                ReNewPass.Focus();
            }
            else
            {
                // Each nonzero result has its own message below; a nonzero value not listed in the
                // switch shows nothing and still stops the request, because only 0 leads to
                // GetConversationId.
                int result = RALTAVIO.Controller.Check.checkSimplePasswd(newPass,identityNumber,mobile);//1.对PSW进行长度的检错，8-20位为标准的合法密码。 2.判断密码的复杂性
                switch (result)
                {
                    case -1:
                        MessageBox.Show("密码参数为空");
                        NewPass.Focus(); break;
                    case -2:
                        MessageBox.Show("密码长度不合法");
                        NewPass.Focus(); break;
                    case -3:
                        MessageBox.Show("证件号码参数不合法");
                        NewPass.Focus(); break;
                    case -6:
                        MessageBox.Show("密码不能等于手机号，请重新输入！");
                        NewPass.Focus(); break;
                    case 1:
                        MessageBox.Show("密码信息不能为全相同的字符，请重新输入！");
                        NewPass.Focus(); break;
                    case 2:
                        MessageBox.Show("密码不能设置为证件号的子串，请重新输入！");
                        NewPass.Focus(); break;
                    case 3:
                        MessageBox.Show("密码不能设置成按字母表顺序或倒叙排列的信息，请重新输入！");
                        NewPass.Focus(); break;
                    case 4:
                        MessageBox.Show("密码不能设置为递增或递减的数字，请重新输入！");
                        NewPass.Focus(); break;
                    case 5:
                        MessageBox.Show("密码不能设置为连续的双重复数字（如：11223344）或四重复数字（如：11112222），请重新输入！");
                        NewPass.Focus(); break;
                    case -4:
                        MessageBox.Show("新密码包含不可见字符，请重新输入！");
                        NewPass.Focus(); break;
                    case -5:
                        MessageBox.Show("密码信息中应包含至少一个字母或数字，请重新输入！");
                        NewPass.Focus(); break;
                    case 6:
                        MessageBox.Show("不能输入全角字符");
                        NewPass.Focus();break;
                    case -7:
                        MessageBox.Show("手机号输入不合法");
                        NewPass.Focus(); break;
                }

                if (result == 0)
                {
                    GetConversationId();
                }
            }
        }
        /// <summary>
        /// Toggles the load overlay between Visible and Collapsed.
        /// </summary>
        void SetLoadVisible(bool b)
        {
            if (b == true)
            {
                load.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                load.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// e.Cancel is set in both branches, so the default back navigation never happens; after OK
        /// the page logs out and navigates to MainPage itself, and on Cancel it stays put.
        /// </summary>
        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            base.OnBackKeyPress(e);
            MessageBoxResult result = MessageBox.Show("用户名/密码强制修改没有完成，您即将退出手机银行，请确认！", "", MessageBoxButton.OKCancel);
            if (result != MessageBoxResult.OK)
            {
                e.Cancel = true;
            }
            else
            {
                e.Cancel = true;
                webl.DoHttpWebRequest(RALTAVIO.Controller.jsonAnalysis.Serialize(logoutjs));
                NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
            }
        }

        /// <summary>
        /// Enter moves focus from the old-password box to the new one, and from there to the
        /// confirm box, so the form can be filled without tapping.
        /// </summary>
        private void OldPass_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                NewPass.Focus();
            }
        }

        private void NewPass_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                ReNewPass.Focus();
            }
        }
    }
}
