/*
 * Shows the accounts returned by the PsnCommonQueryAllChinaBankAccount.do service and opens a page
 * for the one the user taps. The constructor sends the query at once with a fixed list of account
 * type codes and shows the loading panel. The reply arrives through the OnReceive, OnError or
 * OnConnectionTimeout handlers of the WebHttp object, and each of them hides the panel on the UI
 * thread. OnReceive stores the parsed reply in the all field, which HyperlinkButton_Click later
 * searches for the tapped account's nickname.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using RALTAVIO;

namespace RALTAVIO
{
    public partial class AccountPage : PhoneApplicationPage
    {

        RALTAVIO.Controller.WebHttp webH;
        /// <summary>
        /// Parsed reply. It starts as an empty object and OnReceive replaces it.
        /// </summary>
        RALTAVIO.Object.AllChinaBankAccount.RAllChinaBankAccount all = new RALTAVIO.Object.AllChinaBankAccount.RAllChinaBankAccount();
        public AccountPage()
        {
            InitializeComponent();
            // The handlers are attached before DoHttpWebRequest runs at the end of the
            // constructor, so each reply path has a listener.
            webH = new RALTAVIO.Controller.WebHttp(RALTAVIO.Controller.GetAppadress.str + "PsnCommonQueryAllChinaBankAccount.do");
            //注册监听事件
            webH.OnError += OnError;
            webH.OnReceive += OnReceive;
            webH.OnConnectionTimeout += OnConnectionTimeout;
            RALTAVIO.Object.AllChinaBankAccount.SAllChinaBankAccount ss = new RALTAVIO.Object.AllChinaBankAccount.SAllChinaBankAccount();
            // ssa is a reference into ss, so filling its accountType list changes the request that
            // gets serialized.
            RALTAVIO.Object.AllChinaBankAccount.AParams ssa = ss.request[0].@params;
            List<string> l = new List<string>();
            l.Add("101");
            l.Add("119");
            l.Add("140");
            l.Add("150");
            l.Add("152");
            l.Add("170");
            l.Add("188");
            ssa.accountType = l;
            SetLoadVisible(true);

            webH.DoHttpWebRequest(RALTAVIO.Controller.jsonAnalysis.Serialize(ss));

        }


        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// 服务器出错时调用处理
        /// </summary>
        private void OnError(Exception ex)
        {
            // BeginInvoke queues the work on the page's UI thread, where the message box and the
            // panel can be used. The page stays open with nothing bound.
            this.Dispatcher.BeginInvoke(() =>
            {
                MessageBox.Show("服务器无法访问");
                SetLoadVisible(false);
            });

        }
        /// <summary>
        /// 接收服务器返回处理
        /// </summary>
        private void OnReceive(string str)
        {
            this.Dispatcher.BeginInvoke(() =>
            {
                SetLoadVisible(false);
                all = RALTAVIO.Controller.jsonAnalysis.Deserialize<RALTAVIO.Object.AllChinaBankAccount.RAllChinaBankAccount>(str);
                // A null error means success. An empty result list sends the user back one page;
                // otherwise the list is bound to zhxq for display.
                if (all.response[0].error == null)
                {
                    if (all.response[0].result.Count == 0)
                    {
                        MessageBox.Show("没有符合条件的账户可供选择，请联系客服热线");
                        if(NavigationService.CanGoBack)
                        NavigationService.GoBack();
                    }
                    else
                    {
                        zhxq.DataContext = all.response[0].result;
                    }
                }
                else
                {
                    MessageBox.Show(all.response[0].error.message);
                    // Codes listed in ManagementData.errorcode send the user to MainPage; any
                    // other code goes back one page.
                    if (RALTAVIO.Controller.ManagementData.errorcode.Contains(all.response[0].error.code))
                    {
                        NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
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
            // Handled like OnError: a message, the panel hidden, and no navigation.
            this.Dispatcher.BeginInvoke(() =>
            {
               MessageBox.Show("连接服务器超时");
                SetLoadVisible(false);
                
            });
        }

        private void HyperlinkButton_Click(object sender, RoutedEventArgs e)
        {
            HyperlinkButton clickedLink = (HyperlinkButton)sender;
            // Stays empty when the account's nickName is null or empty, so the query string then
            // ends with nickName= and no value.
            string nickName = "";
            if (all.response[0].result.SingleOrDefault(t=>t.accountId==clickedLink.Content.ToString()).nickName != "" && all.response[0].result.SingleOrDefault(t => t.accountId == clickedLink.Content.ToString()).nickName != null)
            {
                nickName = all.response[0].result.SingleOrDefault(t => t.accountId == clickedLink.Content.ToString()).nickName;
            }
            // Accounts of type 170 open AccountBANCSPage and all others open AccountDetailPage,
            // both with the same four query values.
            if (clickedLink.Tag.ToString() == "170")
            {
                // The template binds accountId to Content, accountType to Tag and accountNumber to
                // TargetName, so these properties carry the account fields. The nickname is
                // escaped for the query string.
                string s = "/AccountBANCSPage.xaml?accountId=" + clickedLink.Content + "&accountType=" + clickedLink.Tag + "&accountNumber=" + clickedLink.TargetName+"&nickName="+Uri.EscapeDataString(nickName);
                NavigationService.Navigate(new Uri(s, UriKind.Relative));
            }
            else
            {
                string s = "/AccountDetailPage.xaml?accountId=" + clickedLink.Content + "&accountType=" + clickedLink.Tag + "&accountNumber=" + clickedLink.TargetName + "&nickName=" + Uri.EscapeDataString(nickName);
                NavigationService.Navigate(new Uri(s, UriKind.Relative));
            }
        }

        #region 功能函数
        /// <summary>
        /// 设置加载时信息是否显示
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


        #endregion
    }
}
