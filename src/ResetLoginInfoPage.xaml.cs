/*
 * Drives a forced change of user name and password. PhoneApplicationPage_Loaded copies the current
 * name, the login hint, an ID, the mobile number and the identity number from the navigation
 * query. btnSure_Click checks the inputs locally, passes each password through EnCoder.Sha1Base64
 * and posts the change through webH. The four WebHttp instances wired in the constructor report to
 * the same OnReceive, which tells replies apart by the method name in the JSON text: a successful
 * change starts the login-info query on webe, and that query's success opens the welcome page.
 * Errors whose code is in ManagementData.errorcode lead back to MainPage, and the back key asks
 * for confirmation, signs out and does the same.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using RALTAVIO.Controller;
using System.Windows.Resources;
using Microsoft.Phone.Controls;
using RALTAVIO.Object.ModifyUserInfo;
using RALTAVIO.Object.Login;
using RALTAVIO.Object.Logout;
using RALTAVIO.Object.AllChinaBankAccount;
using System.ComponentModel;
using System.Windows.Input;

namespace RALTAVIO
{
    public partial class ResetLoginInfoPage : PhoneApplicationPage
    {
        /// <summary>
        /// Each of these instances shares the same three handlers, so the handlers can tell which
        /// request a reply belongs to only from the reply's content.
        /// </summary>
        public ResetLoginInfoPage()
        {
            InitializeComponent();
            webH.OnError += new WebHttp.FireError(OnError);
            webH.OnReceive += new RALTAVIO.Controller.WebHttp.FireReceive(OnReceive);
            webH.OnConnectionTimeout += new WebHttp.ConnectionTimeout(OnConnectionTimeout);
            webq.OnError += new WebHttp.FireError(OnError);
            webq.OnReceive += new RALTAVIO.Controller.WebHttp.FireReceive(OnReceive);
            webq.OnConnectionTimeout += new WebHttp.ConnectionTimeout(OnConnectionTimeout);
            webl.OnError += new WebHttp.FireError(OnError);
            webl.OnReceive += new RALTAVIO.Controller.WebHttp.FireReceive(OnReceive);
            webl.OnConnectionTimeout += new WebHttp.ConnectionTimeout(OnConnectionTimeout);
            webe.OnError += new WebHttp.FireError(OnError);
            webe.OnReceive += new RALTAVIO.Controller.WebHttp.FireReceive(OnReceive);
            webe.OnConnectionTimeout += new WebHttp.ConnectionTimeout(OnConnectionTimeout);
        }
        /// <summary>
        /// loginHint is only passed on to the welcome page, ID becomes the id of the login-info
        /// request, and mobile and identityNumber feed the password rule check. All four start
        /// empty and keep that value when the query lacks the key.
        /// </summary>
        String loginHint = "";
        string ID = "";//用户名密码唯一标示
        string mobile="";
        string identityNumber="";//证件号

        IModify modijs = new IModify();//改变登录密码信息请求数据
        IModifyRec modire = new IModifyRec();//改变登录密码信息响应数据

        SCreatConversation sconversation = new SCreatConversation();//交易SessionID业务请求数据
        RCreatConversation rconversation = new RCreatConversation();//交易SessionID业务响应数据

        ILogout logoutjs = new ILogout();//退出业务请求数据
        RLogout logoutrc = new RLogout();//退出业务响应数据

        /// <summary>
        /// Each instance is bound to one service address and reused for every call to it.
        /// </summary>
        WebHttp webH = new WebHttp(GetAppadress.str+"NamePasswordModWP7.do");
        WebHttp webq = new WebHttp(GetAppadress.str + "PSNCreatConversation.do");
        WebHttp webl = new WebHttp(GetAppadress.str + "Logout.do");//退出服务
        WebHttp webe = new WebHttp(GetAppadress.str + "PsnCommonQueryOprLoginInfo.do");
        WebHttp webHs = new WebHttp();




        /// <summary>
        /// 修改用户名密码触发方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSure_Click(object sender, EventArgs e)
        {
            //判断用户名密码（为空，长度等）如果为空则停止运行
            string bocplaceuserid = NewUserId.Text.Trim().ToString();
            // The current user name, shown in message by PhoneApplicationPage_Loaded; the new name
            // must differ from it.
            string customerId = message.Text.ToString();
            string oldpasswd = OldPass.Password.Trim().ToString();
            string newpasswd = NewPass.Password.Trim().ToString();
            string newpasswd2 = ReNewPass.Password.Trim().ToString();

            // Checks run in a fixed order and stop at the first failure, which shows one message
            // and focuses the field at fault: empty fields first, then length and equality rules.
            // Example: a new name "abc" passes the empty check and fails the 6 to 20 length check.
            if (bocplaceuserid.Length == 0)
            {
                MessageBox.Show("请输入新用户名！");
                NewUserId.Focus();
                return;
            }
            if (oldpasswd.Length == 0)
            {
                MessageBox.Show("请输入原密码！");
                OldPass.Focus();
                return;
            }
            if (newpasswd.Length == 0)
            {
                MessageBox.Show("请输入新密码！");
                NewPass.Focus();
                return;
            }
            if (newpasswd2.Length == 0)
            {
                MessageBox.Show("新输入确认密码！");
                ReNewPass.Focus();
                return;
            }
            if (bocplaceuserid.Length < 6 || bocplaceuserid.Length > 20)
            {
                MessageBox.Show("新用户名长度应为6到20位，请重新输入！");
                NewUserId.Focus();
                return;
            }
            if (bocplaceuserid == customerId)
            {
                MessageBox.Show("用户名已存在，请重新输入！");
                NewUserId.Focus();
                return;
            }
            if (oldpasswd.Length < 6 || oldpasswd.Length > 20)
            {
                MessageBox.Show("旧密码长度应为6到20位，请重新输入！");
                OldPass.Focus();
                return;
            }
            // The new password needs 8 to 20 characters, while the old one is accepted from 6; the
            // confirmation's length is checked only through its equality with the new password.
            if (newpasswd.Length < 8 || newpasswd.Length > 20)
            {
                MessageBox.Show("新密码长度应为8到20位，请重新输入！");
                NewPass.Focus();
                return;
            }
            if (oldpasswd == newpasswd)
            {
                MessageBox.Show("新密码和原密码不能相同，请重新输入！");
                NewPass.Focus();
                return;
            }
            if (bocplaceuserid == newpasswd)
            {
                MessageBox.Show("密码不能与登录手机号或用户名相同，请重新输入！");
                NewPass.Focus();
                return;
            }
            if (newpasswd != newpasswd2)
            {
                MessageBox.Show("新密码和确认密码不一致，请重新输入！");
                ReNewPass.Focus();
                return;
            }

            //代码检查新密码格式
            int result = Check.checkSimplePasswd(newpasswd, identityNumber, mobile);
            // Only a result of 0 lets the request go out. Each listed code shows its message and
            // focuses the new password, and any other code returns without a message.
            switch (result)
            {
                case 0:
                    break;
                case -1:
                    MessageBox.Show("密码参数为空");
                    NewPass.Focus();
                    return;
                case -2:
                    MessageBox.Show("密码长度不合法");
                    NewPass.Focus();
                    return;
                case -3:
                    MessageBox.Show("证件号码参数不合法");
                    NewPass.Focus();
                    return;
                case -4:
                    MessageBox.Show("新密码包含不可见字符，请重新输入！");
                    NewPass.Focus();
                    return;
                case -5:
                    MessageBox.Show("密码信息中应包含至少一个字母或数字，请重新输入！");
                    NewPass.Focus();
                    return;
                case -6:
                    MessageBox.Show("密码不能等于手机号，请重新输入！");
                    NewPass.Focus();
                    return;
                case -7:
                    MessageBox.Show("手机号输入不合法");
                    NewPass.Focus();
                    return;
                case 1:
                    MessageBox.Show("密码信息不能为全相同的字符，请重新输入！");
                    NewPass.Focus();
                    return;
                case 2:
                    MessageBox.Show("密码不能设置为证件号的子串，请重新输入！");
                    NewPass.Focus();
                    return;
                case 3:
                    MessageBox.Show("密码不能设置成按字母表顺序或倒叙排列的信息，请重新输入！");
                    NewPass.Focus();
                    return;
                case 4:
                    MessageBox.Show("密码不能设置为递增或递减的数字，请重新输入！");
                    NewPass.Focus();
                    return;
                case 5:
                    MessageBox.Show("密码不能设置为连续的双重复数字（如：11223344）或四重复数字（如：11112222），请重新输入！");
                    NewPass.Focus();
                    return;
                case 6:
                    MessageBox.Show("不能输入全角字符");
                    NewPass.Focus();
                    return;
                default:
                    return;
            }

            //对原密码  新密码1 新密码2 进行编码
            string oldPass = EnCoder.Sha1Base64(oldpasswd);
            string newPass = EnCoder.Sha1Base64(newpasswd);
            string newPass2 = EnCoder.Sha1Base64(newpasswd2);

            // The checks above ran on the trimmed plain text, and only the encoded values go into
            // the request. modijs is a field, so each submit overwrites the same request[0]
            // values.
            modijs.request[0].@params.loginName = NewUserId.Text.Trim().ToString();//新用户名
            modijs.request[0].@params.oldPass = oldPass;//原密码
            modijs.request[0].@params.newPass = newPass;//新密码
            modijs.request[0].@params.newPass2 = newPass2;//确认密码

            // The loader is hidden again by OnError, OnConnectionTimeout or the reply handling in
            // OnReceive.
            SetLoadVisible(true);
            webH.DoHttpWebRequest(jsonAnalysis.Serialize(modijs));
        }
        /// <summary>
        /// 获取交易SessionID业务逻辑
        /// </summary>
        private void GetConversationId()
        {
            //网络通信相应的调用
            webq.DoHttpWebRequest(jsonAnalysis.Serialize(sconversation));
        
        }

        /// <summary>
        /// 进入页面设置数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Each value is optional and read only if its key is present. customerId goes straight
            // into the message text block, which btnSure_Click later compares with the new name.
            if (NavigationContext.QueryString.Keys.Contains("customerId"))
            {
                message.Text = NavigationContext.QueryString["customerId"].ToString();
            }
            if (NavigationContext.QueryString.Keys.Contains("loginHint"))
            {
                loginHint = NavigationContext.QueryString["loginHint"].ToString();
            }
            if (NavigationContext.QueryString.Keys.Contains("ID"))
            {
                ID = NavigationContext.QueryString["ID"].ToString();
            }
            if (NavigationContext.QueryString.Keys.Contains("mobile"))
            {
                mobile = NavigationContext.QueryString["mobile"].ToString();
            }
            if (NavigationContext.QueryString.Keys.Contains("identityNumber"))
            {
                identityNumber = NavigationContext.QueryString["identityNumber"].ToString();
            }
        }

        private void LayoutRoot_Loaded(object sender, RoutedEventArgs e)
        {
            
        }

        /// <summary>
        /// The exception is not shown; every failure gives the same message. BeginInvoke moves the
        /// work onto the UI thread, since WebHttp raises its events from request callbacks.
        /// </summary>
        void OnError(Exception ex)
        {
            this.Dispatcher.BeginInvoke(delegate()
            {
                MessageBox.Show("服务器无法访问");
                SetLoadVisible(false);
                return;
            });
        }
        /// <summary>
        /// The branches are separate if statements, each matching a literal "method":"..."
        /// substring with no spaces, so the reply text must use exactly that form. Each branch
        /// reads only response[0].
        /// </summary>
        void OnReceive(string str)
        {
            this.Dispatcher.BeginInvoke(delegate()
            {
                //交易SessionID方法
                if (str.IndexOf("\"method\":\"PSNCreatConversation\"") >= 0)
                {
                   
                    rconversation = jsonAnalysis.Deserialize<RCreatConversation>(str);
                    // A null error means the call succeeded.
                    if (rconversation.response[0].error == null)
                    {
                        string conversationId = rconversation.response[0].result;
                    }
                    else
                    {
                        MessageBox.Show(rconversation.response[0].error.message);
                        #region 增加交易sessionId错误处理

                        // Codes listed in ManagementData.errorcode send the user back to MainPage;
                        // any other error leaves the page open with the loader hidden.
                        if (RALTAVIO.Controller.ManagementData.errorcode.Contains(rconversation.response[0].error.code))
                        {
                            NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
                        }
                        else
                        {
                            SetLoadVisible(false);
                        }
                        #endregion
                    }
                }
                if (str.IndexOf("\"method\":\"NamePasswordModWP7\"") >= 0)
                {
                    modire = jsonAnalysis.Deserialize<IModifyRec>(str);
                    if (modire.response[0].error == null)
                    {
                        // On success the loader stays up and the chain goes on with a login-info
                        // query, whose request id is the ID taken from the navigation query.
                        IPsnCommonQueryOprLoginInfo iOprLogin = new IPsnCommonQueryOprLoginInfo();
                        iOprLogin.request[0].id = ID;
                        webe.DoHttpWebRequest(jsonAnalysis.Serialize(iOprLogin));
                    }
                    else
                    {
                        
                        //修改用户名密码触发
                        MessageBox.Show(modire.response[0].error.message);
                        #region 增加修改用户名密码错误处理
                        if (RALTAVIO.Controller.ManagementData.errorcode.Contains(modire.response[0].error.code))
                        {
                            NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
                        }
                        else
                        {
                            SetLoadVisible(false);
                        }
                        #endregion
                    }
                }
                if (str.IndexOf("\"method\":\"PsnCommonQueryOprLoginInfo\"") >= 0)
                {
                    RIPsnCommonQueryOprLoginInfo ioprlogin = jsonAnalysis.Deserialize<RIPsnCommonQueryOprLoginInfo>(str);
                    // The loader is hidden whether the query succeeded or not.
                    SetLoadVisible(false);
                    // On success, WelcomePage receives the last login, the customer name, the
                    // hint, the segment, the last login error and the gender as query values.
                    if (ioprlogin.response[0].error == null)
                    {
                        // The customer name is free text, so it is escaped for the query.
                        NavigationService.Navigate(new Uri("/WelcomePage.xaml?loginDate=" + ioprlogin.response[0].result.lastLogin + "&customerName=" + Uri.EscapeDataString(ioprlogin.response[0].result.customerName) + "&loginHint=" + loginHint + "&segmentId=" + ioprlogin.response[0].result.segmentId + "&loginError=" + ioprlogin.response[0].result.loginErrorDate + "&gender="+ioprlogin.response[0].result.gender, UriKind.Relative));
                    }
                    else
                    {
                        MessageBox.Show(ioprlogin.response[0].error.message);
                        #region 增加修改用户名密码错误处理
                        if (RALTAVIO.Controller.ManagementData.errorcode.Contains(ioprlogin.response[0].error.code))
                        {
                            NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
                        }
                        else
                        {
                            // For errors outside the listed codes, a logout request is sent and
                            // the page goes to MainPage at once, without waiting for the logout
                            // reply; the Logout branch below takes no action on that reply.
                            SetLoadVisible(false);
                            webl.DoHttpWebRequest(jsonAnalysis.Serialize(logoutjs));
                            NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
                        }
                        #endregion
                    }
                }
                //退出方法
                if (str.IndexOf("\"method\":\"Logout\"") >= 0)
                {

                }
            });
            
        }
        /// <summary>
        /// WebHttp has already aborted the request when this runs, so only the message and the
        /// loader are left to handle.
        /// </summary>
        void OnConnectionTimeout()
        {
            Dispatcher.BeginInvoke(delegate()
                {
                    MessageBox.Show("连接服务器超时");
                    SetLoadVisible(false);
                });
        }

        protected override void OnBackKeyPress(CancelEventArgs e)
        {
            // The base handler runs first. The back navigation itself is always cancelled: Cancel
            // stays here, OK signs out and opens the login page.
            base.OnBackKeyPress(e);
            MessageBoxResult result = MessageBox.Show("用户名/密码强制修改没有完成，您即将退出手机银行，请确认！", "", MessageBoxButton.OKCancel);
            if (result != MessageBoxResult.OK)
            {
                e.Cancel = true;
            }
            else
            {
                //退出后台
                e.Cancel = true;
                // The logout goes out without waiting for its reply, as in the error path of the
                // login-info query.
                webl.DoHttpWebRequest(jsonAnalysis.Serialize(logoutjs));
                NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
            }
        }

        /// <summary>
        /// Collapsed rather than hidden, so the loader takes no layout space while it is not shown.
        /// </summary>
        private void SetLoadVisible(bool b)
        {
            if (b)
            {
                load.Visibility = Visibility.Visible;
            }
            else
            {
                load.Visibility = Visibility.Collapsed;
            }
        }

        #region 回车输入框自动跳转问题
        /// <summary>
        /// Enter moves focus along the form: user name, old password, new password, then
        /// confirmation.
        /// </summary>
        private void NewUserId_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                this.OldPass.Focus();
                return;
            }
        }

        private void OldPass_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
               
                this.NewPass.Focus();
                return;
            }
        }

        private void NewPass_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // Focus goes to the scroll viewer first; the view is then scrolled to offset 1000,
                // which ScrollViewer clamps to its scrollable range, and only then does the
                // confirmation field take focus.
                this.scroll.Focus();
                scroll.ScrollToVerticalOffset(1000);
                this.ReNewPass.Focus();
                return;
            }
        }

        #endregion
    }
}
