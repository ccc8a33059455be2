/*
 * Lists the customer's accounts for choosing one whose transaction details to open. The
 * constructor builds a request with six account type codes, shows the loading indicator and posts
 * the request. Each WebHttp callback moves onto the UI thread with Dispatcher.BeginInvoke and
 * hides the indicator again. OnReceive stores the reply in the field all and binds its result list
 * to jyxq. HyperlinkButton_Click reads that same field, so it depends on the reply having arrived
 * first.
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
using RALTAVIO.View;
using RALTAVIO.Object.AllChinaBankAccount;
using RALTAVIO.Controller;

namespace RALTAVIO
{
    /// <summary>
    /// 交易详情
    /// </summary>
    public partial class TradePage : PhoneApplicationPage
    {
        private WebHttp webH;
        /// <summary>
        /// Starts as an empty instance and is replaced on each successful reply.
        /// </summary>
        RAllChinaBankAccount all = new RAllChinaBankAccount();

        #region 构造及初始化
        /// <summary>
        /// 构造
        /// </summary>
        public TradePage()
        {
            InitializeComponent();
            webH = new WebHttp(GetAppadress.str + "PsnCommonQueryAllChinaBankAccount.do");
            webH.OnError += new WebHttp.FireError(OnError);
            webH.OnReceive += new WebHttp.FireReceive(OnReceive);
            webH.OnConnectionTimeout += new WebHttp.ConnectionTimeout(OnConnectionTimeout);
            //需要发送
            SAllChinaBankAccount all = new SAllChinaBankAccount();
            // The all here is a local request object that hides the field of the same name, so the
            // field is not touched while the request is built.
            AParams aparams = all.request[0].@params;
            List<string> myList = new List<string>();//账户列表
            myList.Add("119");
            myList.Add("101");
            myList.Add("188");
            myList.Add("140");
            myList.Add("150");
            myList.Add("152");
            aparams.accountType = myList;

            // Shown before sending; OnError, OnReceive and OnConnectionTimeout each collapse it
            // again.
            SetLoadVisible(true);
            webH.DoHttpWebRequest(jsonAnalysis.Serialize(all));
        }


        private void OnError(Exception ex)
        {
            Dispatcher.BeginInvoke(delegate()
            {
                MessageBox.Show("服务器无法访问");
                SetLoadVisible(false);
            });
        }

        private void OnReceive(string str)
        {
            Dispatcher.BeginInvoke(delegate()
            {
                SetLoadVisible(false);
       
                all = jsonAnalysis.Deserialize<RAllChinaBankAccount>(str);
                // A null error marks success; otherwise the server's message is shown.
                if (all.response[0].error == null)
                {
                    // An empty account list shows a notice, goes back if there is a previous page,
                    // and returns before anything is bound.
                    if (all.response[0].result.Count == 0)
                    {
                        MessageBox.Show("没有符合条件的账户可供选择，请联系客服热线");
                        if (this.NavigationService.CanGoBack)
                        {
                            this.NavigationService.GoBack();
                        }
                        return;
                    }
                   
                    jyxq.DataContext = all.response[0].result;
                }
                else 
                {
                        MessageBox.Show(all.response[0].error.message);
                    // Codes listed in ManagementData.errorcode send the user to MainPage; any
                    // other error just goes back.
                    if(ManagementData.errorcode.Contains(all.response[0].error.code))
                    this.NavigationService.Navigate(new System.Uri("/MainPage.xaml", UriKind.Relative));
                    else
                    this.NavigationService.GoBack();
                }
            });
        }
        

        private void OnConnectionTimeout()
        {
            Dispatcher.BeginInvoke(delegate()
            {
                MessageBox.Show("连接服务器超时");
                  SetLoadVisible(false);
            });
        }

        #endregion

        /// <summary>
        /// 跳转到交易详情
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HyperlinkButton_Click(object sender, RoutedEventArgs e)
        {
            HyperlinkButton clickedLink = (HyperlinkButton)sender;
            string nickName = "";

            // The account is found by matching accountId to the link's Content. nickName stays ""
            // when the match's nickName is empty or null.
            if (all.response[0].result.SingleOrDefault(t => t.accountId == clickedLink.Content.ToString()).nickName != "" && all.response[0].result.SingleOrDefault(t => t.accountId == clickedLink.Content.ToString()).nickName != null)
                nickName = all.response[0].result.SingleOrDefault(t => t.accountId == clickedLink.Content.ToString()).nickName;


            // The link carries the account id in Content, the type in Tag and the number in
            // TargetName. Only nickName is escaped, for example "A B" becomes "A%20B".
            String urser = "/TradeDetailPage.xaml" + "?accountId=" + clickedLink.Content + "&accountType=" + clickedLink.Tag + "&accountNumber=" + clickedLink.TargetName + "&nickName=" + Uri.EscapeDataString(nickName);
            // The account id is also written into the shared ManagementData.Queryjyxq request
            // before navigating.
            ManagementData.Queryjyxq.request[0].@params.accountId = clickedLink.Content.ToString();
            this.NavigationService.Navigate(new System.Uri(urser, UriKind.Relative));
        }


        #region 显示或隐藏数据查询
        /// <summary>
        /// 设置控件的显示或者隐藏。
        /// </summary>
        /// <param name="b">是否显示</param>
        private void SetLoadVisible(Boolean b)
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
