/*
 * Runs the login screen. It fetches a validation image, checks once a day for a newer client
 * version, and sends the login request. The version check uses its own WebHttp, whose handlers are
 * attached in the constructor, and records the check date in update.txt; while a check is pending,
 * checkVersion blocks login. Login goes through webH. A LoginWP7 reply either routes to a reset or
 * password page or triggers a second PsnCommonQueryOprLoginInfo request, and that reply leads to
 * the welcome page. In debug mode, the settings panel must be confirmed before the version check
 * and setup run.
 */
namespace RALTAVIO
{
    using RALTAVIO.Controller;
    using RALTAVIO.Object;
    using RALTAVIO.Object.login;
    using RALTAVIO.View;
    using Microsoft.Phone.Controls;
    using Microsoft.Phone.Shell;
    using Microsoft.Xna.Framework.GamerServices;
    using Microsoft.Phone.Tasks;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.IO.IsolatedStorage;
    using System.Net;
    using System.Net.NetworkInformation;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Documents;
    using System.Windows.Ink;
    using System.Windows.Input;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Imaging;
    using System.Windows.Navigation;
    using System.Xml.Linq;
    public partial class MainPage : PhoneApplicationPage
    {
        /// <summary>
        /// Used only for the update.txt date file.
        /// </summary>
        DoIsolatedStorage Isolate = new DoIsolatedStorage();
        private string update = "";
        /// <summary>
        /// Local client version, compared with the server's version attribute.
        /// </summary>
        private string version = GetAppadress.sVersion;
        /// <summary>
        /// One request object reused for every attempt; btnSure_Click overwrites its fields before
        /// validating.
        /// </summary>
        private ILogin loginjs = new ILogin();
        /// <summary>
        /// webH carries JSON requests and webp fetches the validation image. Both are created by
        /// initialize, so they are null until it runs.
        /// </summary>
        private WebHttp webH, webp;
        /// <summary>
        /// Holds the last LoginWP7 reply; the second reply handler reads loginHint from it.
        /// </summary>
        private ILoginRec loginRe = new ILoginRec();
        /// <summary>
        /// Its handlers are attached once in the constructor rather than in initialize, so repeated
        /// setup does not add them again.
        /// </summary>
        WebHttp VersionUpdate = new WebHttp(GetAppadress.sVersionIP);
        /// <summary>
        /// True from the moment a version request is sent until its reply arrives.
        /// </summary>
        private bool checkVersion = false;

        WebClient wc = new WebClient();
        public MainPage()
        {
            InitializeComponent();
            VersionUpdate.OnReceive += this.OnReceiveVersion;
            VersionUpdate.OnConnectionTimeout += this.OnConnectionTimeoutVersion;
            VersionUpdate.OnError += this.OnErrorVersion;
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            App.ClearStack();
            // In debug mode, setup waits for UserSetIp_SureClick, which calls initialize itself.
            if (GetAppadress.debug != "on")
            {
                this.initialize();
            }
        }

        private void initialize()
        {
            // Both clients are replaced on each call, and handlers go on the new instances, so
            // repeated calls do not stack handlers on one object.
            webH = new WebHttp();
            webp = new WebHttp();
            username.Text = "";
            userpwd.Password = "";
            yanzhengma.Text = "";
            webH.OnError += OnError;
            webH.OnReceive += OnReceive;
            webH.OnConnectionTimeout += OnConnectionTimeout;
            // webH also forwards stream replies to OnReceiveStream. webp has no OnReceive, so only
            // its stream, error and timeout callbacks are handled.
            webH.OnReceiveStream += OnReceiveStream;
            webp.OnError += OnError;
            webp.OnConnectionTimeout += OnConnectionTimeout;
            webp.OnReceiveStream += OnReceiveStream;
            webp.Type = true;
            webp.mUrl = GetAppadress.str + "ImageValidation/validation.png";
            // The image request sends an empty body; OnReceiveStream shows the reply.
            webp.DoHttpWebRequest("");
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {

            // Without a network, the login and image-refresh buttons are disabled. The method then
            // returns before base.OnNavigatedTo and before any version check.
            if (System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable())
            {
                ApplicationBarIconButton ApplicationBarIcon = (ApplicationBarIconButton)this.ApplicationBar.Buttons[0];
                
                ApplicationBarIcon.IsEnabled = true;
                yambt.IsEnabled = true;
            }
            else
            {
                ApplicationBarIconButton ApplicationBarIcon = (ApplicationBarIconButton)this.ApplicationBar.Buttons[0];
                ApplicationBarIcon.IsEnabled = false;
                yambt.IsEnabled = false;
                MessageBox.Show("尊敬的客户：您的网络目前不可用，无法完成客户端启动，请稍后重试。");
                return;
            }

            // Debug mode shows the address panel with login disabled. Otherwise a version check
            // starts on every navigation here, limited to once a day by CheckVersionUpdate.
            if (GetAppadress.debug == "on")
            {
                ApplicationBarIconButton ApplicationBarIcon = (ApplicationBarIconButton)this.ApplicationBar.Buttons[0];
                ApplicationBarIcon.IsEnabled = false;
                this.UserSet.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                CheckVersionUpdate();
            }
            base.OnNavigatedTo(e);
        }

        private void CheckVersionUpdate()
        {
            // Holds the date of the last recorded check, or "" if there is none. The "/" in the
            // format becomes the current culture's date separator, but saving and comparing use
            // the same format, so the two agree.
            update = Isolate.GetStringFromLocal("update.txt");

            // Sends a request only when the stored date differs from today's; a missing file reads
            // as "" and always triggers one.
            if (update != DateTime.Now.Date.ToString("yyyy/MM/dd"))
            {
                VersionUpdate.time = 120;
                // The user agent carries the local version between its separators.
                VersionUpdate.SetUserAgent("WindowsPhone7|" + GetAppadress.sVersion + "|BOCMBC_V01.0W/BTWapView");
                // The flag is set only when a request is actually sent, so on days already
                // checked it stays false. It is set before sending, so the reply clears it.
                checkVersion = true;
                VersionUpdate.DoHttpWebRequest("");
            }
            
        }

        private void OnReceiveVersion(string str)
        {
            // Cleared before the UI work is queued, so login is allowed again as soon as any reply
            // arrives, even if parsing then fails.
            checkVersion = false;
            this.Dispatcher.BeginInvoke(() =>
            {
                // A reply that is not well-formed XML throws here, before today's date is saved,
                // so the date file is not updated.
                XElement xe = XElement.Parse(str);//将返回的版本信息报文格式化成XElement格式

                string version_info = "";
                string server_version = "";
                string mustupdate = "";
                // Saved before the content is inspected, so the optional prompt appears at most
                // once a day. The forced branch deletes the file again.
                Isolate.SaveStringToLocal("update.txt", DateTime.Now.Date.ToString("yyyy/MM/dd"));


                // Everything depends on a direct app child of the root element. Without one, or
                // without a mustupdate attribute, the reply only records the date.
                if (xe.Element("app") != null)
                {
                    // version_info becomes the prompt text. server_version stays "" without a
                    // version attribute, and new Version cannot parse "", so the attribute is
                    // needed on the optional path.
                    version_info = xe.Element("app").Value;
                    if (xe.Element("app").Attribute("version") != null)
                    {
                        // The "version" attribute is the server's current version.
                        server_version = xe.Element("app").Attribute("version").Value;
                    }
                    if (xe.Element("app").Attribute("mustupdate") != null)
                    {
                        // The url attribute is read without a null check, so it must be present
                        // whenever mustupdate is.
                        string url = xe.Element("app").Attribute("url").Value;

                        mustupdate = xe.Element("app").Attribute("mustupdate").Value;
                        // ToUpper makes "false" and "False" take the optional path too. Any other
                        // value, including "TRUE" or an empty string, forces an update.
                        if (mustupdate.ToUpper() == "FALSE")
                        {
                            // The versions are compared part by part, e.g. local "1.2.9" is
                            // older than server "1.2.10", so the prompt appears.
                            if (new Version(version) < new Version(server_version))
                            {
                                // Display the message box.
                                Guide.BeginShowMessageBox(
                                    "系统提示",
                                    version_info,
                                    new List<string> { "下载", "取消" },
                                    0,
                                    MessageBoxIcon.Error,
                                     asyncResult =>
                                    {
                                        int? returnValue = Guide.EndShowMessageBox(asyncResult);

                                        // Button 0 is download and opens the store page. Cancel,
                                        // or a null result when the box is dismissed, does not.
                                        if (returnValue != 0)
                                        {
                                            return;
                                        }
                                        else
                                        {
                                            // The url attribute is passed as the store entry to
                                            // open.
                                            var marketplaceDetail = new MarketplaceDetailTask();
                                            marketplaceDetail.ContentIdentifier = url; // 指定应用程序ID
                                            marketplaceDetail.Show();
                                        }
                                    },
                                    null);
                            }
                            // The optional path ends here whether or not a prompt was shown.
                            return;
                        }
                        // Deleting the date file makes the next navigation check again, overriding
                        // the date saved above.
                        Isolate.DeleteFileLocal("update.txt");
                        Guide.BeginShowMessageBox(
                                    "系统提示",
                                    "尊敬的客户：您当前使用的客户端版本我行已不再支持，请下载并更新最新版本",
                                    new List<string> { "下载" },
                                    0,
                                    MessageBoxIcon.Error,
                                     asyncResult =>
                                     {
                                         int? returnValue = Guide.EndShowMessageBox(asyncResult);

                                         // Only Download, button 0, opens the store page. Any
                                         // other result, including null from a dismissed box, goes
                                         // to App.Quit.
                                         if (returnValue == 0)
                                         {
                                             var marketplaceDetail = new MarketplaceDetailTask();
                                             marketplaceDetail.ContentIdentifier = url; // 指定应用程序ID
                                             marketplaceDetail.Show();
                                         }
                                         else
                                         {
                                             App.Quit();
                                             
                                         }
                                     },
                                    null);
                    }

                }
            });
        }

        /// <summary>
        /// Reports the failure, disables login and calls App.Quit; checkVersion is not cleared on
        /// this path.
        /// </summary>
        private void OnErrorVersion(Exception ex)
        {
            this.Dispatcher.BeginInvoke(() =>
            {
                MessageBox.Show("获取版本信息失败");
                 ApplicationBarIconButton ApplicationBarIcon = (ApplicationBarIconButton)this.ApplicationBar.Buttons[0];
                ApplicationBarIcon.IsEnabled = false;
                App.Quit();
            });
        }

        /// <summary>
        /// Handles a timed-out version request the same way as OnErrorVersion.
        /// </summary>
        private void OnConnectionTimeoutVersion()
        {
            this.Dispatcher.BeginInvoke(() =>
            {
                MessageBox.Show("获取版本信息失败");
                ApplicationBarIconButton ApplicationBarIcon = (ApplicationBarIconButton)this.ApplicationBar.Buttons[0];
                ApplicationBarIcon.IsEnabled = false;
                App.Quit();
            });
        }

        private void OnReceiveStream(Stream stream)
        {
            this.Dispatcher.BeginInvoke(() =>
            {
                // A stream that BitmapImage cannot decode is ignored, and the previous image
                // stays.
                try
                {
                    BitmapImage mBI;
                    mBI = new BitmapImage();
                    mBI.SetSource(stream);
                    pic.Source = mBI;
                }
                catch (Exception)
                {
                }
                // webH.type is reset after every stream reply, whether it came from webH or webp.
                webH.type = false;
            });
        }

        /// <summary>
        /// Shared by webH and webp: it hides the overlay and re-enables login so the user can
        /// retry.
        /// </summary>
        private void OnError(Exception ex)
        {
            this.Dispatcher.BeginInvoke(() =>
            {
                MessageBox.Show("服务器无法访问");
                SetLoadVisible(false);
            });
        }

        /// <summary>
        /// Returns true when every character is an ASCII digit from 0 to 9. The loop stops at the
        /// first other character, so i equals the length only if none was found. For example,
        /// "12a4" stops at i = 2 and gives false, while an empty string gives true at once.
        /// </summary>
        private bool IsAllDigits(string s)
        {
            int i;
            for (i = 0; i < s.Length; i++)
            {
                char tempchar = Convert.ToChar(s.Substring(i, 1));
                if (tempchar < '0' || tempchar > '9')
                    break;
            }
            if (i == s.Length)
            {
                return true;
            }

            return false;
        }

        private void OnReceive(string str)
        {
            this.Dispatcher.BeginInvoke(() =>
            {
                // Replies are told apart by searching the raw text for their method name. The two
                // checks are separate ifs, so a text matching both runs both blocks.
                if (str.IndexOf("\"method\":\"LoginWP7\"") >= 0)
                {

                    loginRe = jsonAnalysis.Deserialize<ILoginRec>(str);
                    // A null error means the call succeeded, and loginStatus then picks the next
                    // step.
                    if (loginRe.response[0].error == null)
                    {
                        // The user name is read from the text box when the reply arrives and
                        // passed on as customerId.
                        string name = username.Text;
                        if (loginRe.response[0].result.loginStatus == "1")
                        {
                            SetLoadVisible(false);
                            // The query values are joined without escaping. Both the status 1 and
                            // status 2 branches hide the overlay before leaving.
                            NavigationService.Navigate(new Uri("/ResetLoginInfoPage.xaml?customerId=" + name + "&ID=" + loginRe.response[0].id + "&mobile=" + loginRe.response[0].result.mobile + "&identityNumber=" + loginRe.response[0].result.identityNumber + "&loginHint=" + loginRe.response[0].result.loginHint, UriKind.Relative));
                            //客户下次登录提示问题未答。执行强制修改用户信息
                        }
                        else if (loginRe.response[0].result.loginStatus == "2")
                        {
                            SetLoadVisible(false);
                            NavigationService.Navigate(new Uri("/ModifyPass.xaml?customerId=" + name + "&ID=" + loginRe.response[0].id + "&mobile=" + loginRe.response[0].result.mobile + "&identityNumber=" + loginRe.response[0].result.identityNumber + "&loginHint=" + loginRe.response[0].result.loginHint, UriKind.Relative));
                            //客户未到登录提示时间，强制客户修改密码
                        }
                        else if (loginRe.response[0].result.loginStatus == "0")
                        {
                            // Status 0 reuses webH for the second request, with the first reply's
                            // id copied into it, and keeps the overlay up until that reply. A
                            // status other than 0, 1 or 2 sends nothing and leaves the overlay
                            // shown.
                            webH.mUrl = GetAppadress.str + "PsnCommonQueryOprLoginInfo.do";
                            RALTAVIO.Object.Login.IPsnCommonQueryOprLoginInfo iOprLogin = new RALTAVIO.Object.Login.IPsnCommonQueryOprLoginInfo();
                            iOprLogin.request[0].id = loginRe.response[0].id;
                            webH.DoHttpWebRequest(jsonAnalysis.Serialize(iOprLogin));
                            //客户登录正常，加载个人欢迎页面
                        }
                    }
                    else
                    {
                        MessageBox.Show(loginRe.response[0].error.message);
                        SetLoadVisible(false);
                        // After a login error, a new validation image is fetched for the next
                        // attempt.
                        HyperlinkButton_Click(null, null);
                    }
                }
                if (str.IndexOf("\"method\":\"PsnCommonQueryOprLoginInfo\"") >= 0)
                {
                    // The welcome page's loginHint comes from loginRe, so this reply depends on a
                    // LoginWP7 reply having been stored there first.
                    var info = jsonAnalysis.Deserialize<RALTAVIO.Object.Login.RIPsnCommonQueryOprLoginInfo>(str);
                    SetLoadVisible(false);
                    if (info.response[0].error == null)
                    {
                        // An all-digit login name only adds a notice; the welcome page opens
                        // either way. Only customerName is escaped in its query.
                        if (IsAllDigits(info.response[0].result.loginName))
                        {
                            MessageBox.Show("使用用户名首次登录时需重新修改，掌上银行WindowsPhone7版客户端暂不支持该操作，请登录mbs.example完成修改!");
                        }
                        NavigationService.Navigate(new Uri("/WelcomePage.xaml?loginDate=" + info.response[0].result.lastLogin + "&customerName=" + Uri.EscapeDataString(info.response[0].result.customerName) + "&loginHint=" + loginRe.response[0].result.loginHint + "&segmentId=" + info.response[0].result.segmentId + "&loginError=" + info.response[0].result.loginErrorDate + "&gender=" + info.response[0].result.gender, UriKind.Relative));
                    }
                    else
                    {
                        MessageBox.Show(info.response[0].error.message);
                        SetLoadVisible(false);
                    }

                }
            });
        }

        /// <summary>
        /// Same recovery as OnError: a message, the overlay hidden and login re-enabled.
        /// </summary>
        private void OnConnectionTimeout()
        {
            this.Dispatcher.BeginInvoke(() =>
            {
                MessageBox.Show("连接服务器超时");
                SetLoadVisible(false);
            });
        }

        /// <summary>
        /// The request fields are filled before validation. The password is hashed for the
        /// request, while the length rule uses the raw trimmed text, which must be at least 6
        /// characters.
        /// </summary>
        private void btnSure_Click(object sender, EventArgs e)
        {
            string password = EnCoder.Sha1Base64(userpwd.Password);
            loginjs.request[0].@params.loginName = username.Text;
            loginjs.request[0].@params.password = password;
            loginjs.request[0].@params.validationChar = yanzhengma.Text.Trim();
            // The checks run in a fixed order and stop at the first failure: empty user name (not
            // trimmed), empty password, trimmed password shorter than 6, empty validation text,
            // then a pending version check.
            if (username.Text == "")
            {
                MessageBox.Show("请输入用户名！");
                return;
            }
            if (userpwd.Password.Trim() == "")
            {
                MessageBox.Show("请输入密码！");
                return;
            }
            // For example, " abc12 " trims to 5 characters and is rejected.
            if(userpwd.Password.Trim().Length < 6)
            {
                MessageBox.Show("密码长度应为6到20位，请重新输入！");
                return;
            }
            if (yanzhengma.Text.Trim() == "")
            {
                MessageBox.Show("请输入验证码！");
                return;
            }
            // A version request that is still pending blocks login until its reply clears
            // checkVersion.
            if (checkVersion)
            {
                MessageBox.Show("正在获取版本信息，请稍后");
                return;
            }
            // The overlay and the disabled button stay until a handler calls SetLoadVisible(false)
            // or the page navigates away.
            SetLoadVisible(true);
            webH.mUrl = GetAppadress.str + "LoginWP7.do";
            webH.DoHttpWebRequest(jsonAnalysis.Serialize(loginjs));
        }

        /// <summary>
        /// Also called with null arguments after a failed login; neither argument is read.
        /// </summary>
        private void HyperlinkButton_Click(object sender, RoutedEventArgs e)
        {
            webp.mUrl = GetAppadress.str + "ImageValidation/validation.png";
            webp.DoHttpWebRequest("");
        }

        /// <summary>
        /// The overlay and the first application bar button toggle together, so login cannot be
        /// sent twice while a request is outstanding.
        /// </summary>
        private void SetLoadVisible(bool b)
        {
            if (b)
            {
                this.load.Visibility = System.Windows.Visibility.Visible;
                ApplicationBarIconButton ApplicationBarIcon = (ApplicationBarIconButton)this.ApplicationBar.Buttons[0];
                ApplicationBarIcon.IsEnabled = false;
            }
            else
            {
                this.load.Visibility = System.Windows.Visibility.Collapsed;
                ApplicationBarIconButton ApplicationBarIcon = (ApplicationBarIconButton)this.ApplicationBar.Buttons[0];
                ApplicationBarIcon.IsEnabled = true;
            }
        }

        /// <summary>
        /// Enter moves focus from the user name to the password, and from the password to the
        /// validation field.
        /// </summary>
        private void username_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
                userpwd.Focus();
        }
        private void userpwd_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
                yanzhengma.Focus();
        }

        /// <summary>
        /// Confirms debug mode. It hides the panel, re-reads the version address into
        /// VersionUpdate, runs the version check and the setup that PhoneApplicationPage_Loaded
        /// skipped, then re-enables login.
        /// </summary>
        private void UserSetIp_SureClick(object sender, EventArgs e)
        {
            this.UserSet.Visibility = System.Windows.Visibility.Collapsed;
            VersionUpdate.mUrl = GetAppadress.sVersionIP;
            CheckVersionUpdate();
            initialize();
            ApplicationBarIconButton ApplicationBarIcon = (ApplicationBarIconButton)this.ApplicationBar.Buttons[0];
            ApplicationBarIcon.IsEnabled = true;
        }
    }
}
