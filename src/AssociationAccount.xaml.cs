/*
 * Loads the user's mobile banking accounts of four account types and lists them so that one can be
 * opened in SetAssociationAccount. The constructor sends the query at once with the loading cover
 * shown. The reply handler requires at least two accounts, stores the result in
 * ManagementData.zhglzz and binds it to glzh. The page State keeps ManagementData.zhglzz across
 * navigation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using RALTAVIO.Controller;
using Microsoft.Phone.Shell;
using RALTAVIO.View;
using RALTAVIO.Object.AllChinaBankAccount;
using System.Windows.Navigation;

namespace RALTAVIO
{
    public partial class AssociationAccount : PhoneApplicationPage
    {
        /// <summary>
        /// 手机银行账户
        /// </summary>
        RAllChinaBankAccount all = new RAllChinaBankAccount();

        /// <summary>
        /// Bound to the account query endpoint; its three events are wired in the constructor
        /// before the request is sent.
        /// </summary>
        WebHttp webH = new WebHttp(GetAppadress.str + "PsnCommonQueryAllChinaBankAccount.do");

        public AssociationAccount()
        {
            InitializeComponent();
            webH.OnError += new WebHttp.FireError(OnError);
            webH.OnReceive += new WebHttp.FireReceive(OnReceive);
            webH.OnConnectionTimeout += new WebHttp.ConnectionTimeout(OnConnectionTimeout);
            SAllChinaBankAccount sAll = new SAllChinaBankAccount();
            // Only these four account type codes are requested; the list is set on the request's
            // params before serializing.
            sAll.request[0].@params.accountType = new List<string>() { "119", "188", "101", "104" };
            SetLoadVisible(true);//显示加载页面
            // The reply comes back through OnReceive, OnError or OnConnectionTimeout, and each of
            // them hides the cover.
            webH.DoHttpWebRequest(jsonAnalysis.Serialize(sAll));
        }

        /// <summary>
        /// 访问错误
        /// </summary>
        /// <param name="ex"></param>
        private void OnError(Exception ex)
        {
            // Errors and timeouts only inform the user and hide the cover; the page stays empty
            // and nothing is retried.
            Dispatcher.BeginInvoke(() =>
            {
                MessageBox.Show("服务器无法访问");
                SetLoadVisible(false);
            });
        }

        /// <summary>
        /// 收到消息后执行
        /// </summary>
        /// <param name="str"></param>
        private void OnReceive(string str)
        {
            // Dispatcher.BeginInvoke queues the work on the UI thread, where the controls, message
            // boxes and navigation can be used.
            Dispatcher.BeginInvoke(() =>
            {
                SetLoadVisible(false);
                // The field all is replaced by the parsed reply, but it is stored in
                // ManagementData only on success.
                all = jsonAnalysis.Deserialize<RAllChinaBankAccount>(str);

                if (all.response[0].error == null)
                {
                    // Fewer than two accounts ends the flow: the message is shown, the page goes
                    // back when it can, and nothing is stored or bound. Example: a result with one
                    // account stops here, while two accounts proceed.
                    if (all.response[0].result.Count < 2)
                    {
                        MessageBoxResult m = MessageBox.Show("关联账户转账至少需要两个以上的手机银行账户，您无法进行此交易！");
                        if (m == MessageBoxResult.OK)
                        {
                            if (NavigationService.CanGoBack)
                            {
                                NavigationService.GoBack();
                            }
                        }
                        return;

                    }

                    // This shared copy is what OnNavigatedFrom saves into the page State.
                    ManagementData.zhglzz = all;
                    glzh.DataContext = all.response[0].result;
                }
                else
                {
                    MessageBox.Show(all.response[0].error.message);
                    // Codes listed in ManagementData.errorcode send the user to MainPage; any
                    // other error returns to the previous page.
                    if (ManagementData.errorcode.Contains(all.response[0].error.code))
                    {
                        NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.RelativeOrAbsolute));
                    }
                    else
                    {
                        NavigationService.GoBack();
                    }
                }

            });
        }

        /// <summary>
        /// 连接超时
        /// </summary>
        private void OnConnectionTimeout()
        {
            Dispatcher.BeginInvoke(delegate()
                {
                    MessageBox.Show("连接服务器超时");
                    SetLoadVisible(false);
                });
        }

        private void HyperlinkButton_Click(object sender, RoutedEventArgs e)
        {
            HyperlinkButton hlk = (HyperlinkButton)sender;
            // The tapped button carries the account id in Content, the type in Tag and the number
            // in TargetName. All three are formatted straight into the query string of
            // SetAssociationAccount.
            NavigationService.Navigate(new Uri(string.Format("/SetAssociationAccount.xaml?accountId={0}&accountType={1}&accountNumber={2}", hlk.Content, hlk.Tag, hlk.TargetName), UriKind.RelativeOrAbsolute));
           
        }
        /// <summary>
        /// 设置加载页面是否可以
        /// </summary>
        /// <param name="b"></param>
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
        /// <summary>
        /// Restores the account list saved by OnNavigatedFrom, so ManagementData.zhglzz is filled
        /// again; the bound list itself is not rebuilt here.
        /// </summary>
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            if (this.State.ContainsKey("zhglzz"))
            {
                ManagementData.zhglzz = this.State["zhglzz"] as RAllChinaBankAccount;
            }
        }
        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            this.State["zhglzz"] = ManagementData.zhglzz;
        }
    }
}
