/*
 * Welcome screen shown after login. On load it reads optional query string values: dates and the
 * login hint go onto the screen, segmentId is stored in ManagementData, and the greeting is
 * tailored by gender and segment. The button opens the home page chosen by that stored segment, so
 * it relies on Loaded having set it. The back key asks whether to quit; on OK it posts a logout
 * request through webH and opens MainPage.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using RALTAVIO.Controller;

namespace RALTAVIO
{
    public partial class WelcomePage : PhoneApplicationPage
    {
        /// <summary>
        /// Left as "" when no gender value is passed, which selects the neutral greeting below.
        /// </summary>
        private String gender = "";

        /// <summary>
        /// Serialized unchanged as the body of the logout request.
        /// </summary>
        private Object.Logout.ILogout logoutjs = new Object.Logout.ILogout();
        private Object.Logout.RLogout logoutrc = new Object.Logout.RLogout();
        WebHttp webH = new WebHttp(RALTAVIO.Controller.GetAppadress.str + "Logout.do");
        WebHttp webHs = new WebHttp();

        public WelcomePage()
        {
            InitializeComponent();
            webH.OnError += new WebHttp.FireError(OnError);
            webH.OnReceive += new WebHttp.FireReceive(OnReceive);
            webH.OnConnectionTimeout += new WebHttp.ConnectionTimeout(OnConnectionTimeout);
        }  

        /// <summary>
        /// 查看是否有值传递过来
        /// </summary>
        void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Each key is optional; a missing key leaves the matching XAML text as it was.
            if (NavigationContext.QueryString.Keys.Contains("gender"))
            {
                gender = NavigationContext.QueryString["gender"].ToString();
            }

            if (NavigationContext.QueryString.Keys.Contains("loginDate"))
            {
                lastDate.Text = NavigationContext.QueryString["loginDate"].ToString();
            }

            if (NavigationContext.QueryString.Keys.Contains("loginError"))
            {
                lastFailDate.Text = NavigationContext.QueryString["loginError"].ToString();
            }

            if (NavigationContext.QueryString.Keys.Contains("loginHint"))
            {
                String st = NavigationContext.QueryString["loginHint"].ToString();
                // An empty hint hides ConfirmMe and message by clearing the text and setting both
                // heights to 0.
                if (st == "")
                {
                    ConfirmMe.Text = "";
                    ConfirmMe.Height = 0;
                    message.Height = 0;
                }
                else
                {
                    message.Text = st;
                }
            }

            /*判断账户类型*/
            if (NavigationContext.QueryString.Keys.Contains("segmentId"))
            {
                // Both the greeting below and Button_Click read this shared value; without the
                // key, the earlier value is kept.
                ManagementData.segmentId = NavigationContext.QueryString["segmentId"].ToString();
            }

            if (NavigationContext.QueryString.Keys.Contains("customerName"))
            {
                String customerName = NavigationContext.QueryString["customerName"].ToString();
                // Gender "2" gives the female form, "1" the male form, and anything else the
                // combined form. Segment "66" adds the VIP title, and "10" lists fewer services
                // than "1". The empty else blocks end each inner chain, so the next else pairs
                // with the gender test and not the segment test. Replace only changes the text
                // when it still contains the default phrase. For example, gender "1" and segment
                // "10" yield "尊敬的" + name + "先生，您好！" followed by the account-query-only notice.
                // Any other segment leaves the text unchanged.
                if (gender == "2")
                    if (ManagementData.segmentId == "66")
                        userName.Text = userName.Text.Replace("尊敬的先生/女士您好！欢迎使用星河银行手机银行", "尊敬的贵宾" + customerName + "女士，您好！\r\n星河掌上行WindowsPhone 7客户端目前仅提供账户查询、关联账户转账和交易限额设置等服务，近期将逐步丰富产品功能，敬请期待！");
                    else if (ManagementData.segmentId == "1")
                        userName.Text = userName.Text.Replace("尊敬的先生/女士您好！欢迎使用星河银行手机银行", "尊敬的" + customerName + "女士，您好！\r\n星河掌上行WindowsPhone 7客户端目前仅提供账户查询、关联账户转账和交易限额设置等服务，近期将逐步丰富产品功能，敬请期待！");
                    else if (ManagementData.segmentId == "10")
                        userName.Text = userName.Text.Replace("尊敬的先生/女士您好！欢迎使用星河银行手机银行", "尊敬的" + customerName + "女士，您好！\r\n星河掌上行WindowsPhone 7客户端目前仅提供账户查询服务，近期将逐步丰富产品功能，敬请期待！");
                    else
                    { }
                else if (gender == "1")

                    if (ManagementData.segmentId == "66")
                        userName.Text = userName.Text.Replace("尊敬的先生/女士您好！欢迎使用星河银行手机银行", "尊敬的贵宾" + customerName + "先生，您好！\r\n星河掌上行WindowsPhone 7客户端目前仅提供账户查询、关联账户转账和交易限额设置等服务，近期将逐步丰富产品功能，敬请期待！");
                    else if (ManagementData.segmentId == "1")
                        userName.Text = userName.Text.Replace("尊敬的先生/女士您好！欢迎使用星河银行手机银行", "尊敬的" + customerName + "先生，您好！\r\n星河掌上行WindowsPhone 7客户端目前仅提供账户查询、关联账户转账和交易限额设置等服务，近期将逐步丰富产品功能，敬请期待！");
                    else if (ManagementData.segmentId == "10")
                        userName.Text = userName.Text.Replace("尊敬的先生/女士您好！欢迎使用星河银行手机银行", "尊敬的" + customerName + "先生，您好！\r\n星河掌上行WindowsPhone 7客户端目前仅提供账户查询服务，近期将逐步丰富产品功能，敬请期待！");
                    else
                    { }
                else
                   if (ManagementData.segmentId == "66")
                    userName.Text = userName.Text.Replace("尊敬的先生/女士您好！欢迎使用星河银行手机银行", "尊敬的贵宾" + customerName + "先生/女士，您好！\r\n星河掌上行WindowsPhone 7客户端目前仅提供账户查询、关联账户转账和交易限额设置等服务，近期将逐步丰富产品功能，敬请期待！");
                else if (ManagementData.segmentId == "1")
                    userName.Text = userName.Text.Replace("尊敬的先生/女士您好！欢迎使用星河银行手机银行", "尊敬的" + customerName + "先生/女士，您好！\r\n星河掌上行WindowsPhone 7客户端目前仅提供账户查询、关联账户转账和交易限额设置等服务，近期将逐步丰富产品功能，敬请期待！");
                else if (ManagementData.segmentId == "10")
                    userName.Text = userName.Text.Replace("尊敬的先生/女士您好！欢迎使用星河银行手机银行", "尊敬的" + customerName + "先生/女士，您好！\r\n星河掌上行WindowsPhone 7客户端目前仅提供账户查询服务，近期将逐步丰富产品功能，敬请期待！");
                else
                { }
            }

        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Segments "1" and "66" open HomePage and "10" opens NormalHomePage, and the chosen
            // route is recorded in ManagementData.homepageUrl. For any other segment the button
            // does nothing.
            switch (ManagementData.segmentId)
            {
                case "1":
                    ManagementData.homepageUrl = "/HomePage.xaml";
                    this.NavigationService.Navigate(new Uri("/HomePage.xaml", UriKind.Relative));
                    break;
                case "66":
                    ManagementData.homepageUrl = "/HomePage.xaml";
                    this.NavigationService.Navigate(new Uri("/HomePage.xaml", UriKind.Relative));
                    break;
                case "10":
                    ManagementData.homepageUrl = "/NormalHomePage.xaml";
                    this.NavigationService.Navigate(new Uri("/NormalHomePage.xaml", UriKind.Relative));
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 捕捉物理键，返回键退出
        /// 弹出对话框。
        /// </summary>
        /// <param name="e"></param>
        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            // The dialog is shown after the base handler. The back navigation itself is always
            // cancelled: Cancel stays here, OK signs out and opens the login page.
            base.OnBackKeyPress(e);
            MessageBoxResult result = MessageBox.Show("您确定要退出星河掌上行？", "", MessageBoxButton.OKCancel);

            if (result != MessageBoxResult.OK)
            {
                e.Cancel = true;
            }
            else
            {
                /*退出前先注销*/
                e.Cancel = true;
                // The logout post is started and navigation follows at once, without waiting for
                // the reply.
                webH.DoHttpWebRequest(jsonAnalysis.Serialize(logoutjs));
                this.NavigationService.Navigate(new System.Uri("/MainPage.xaml", UriKind.Relative));
            }
        }

        private void OnError(Exception ex)
        {
            Dispatcher.BeginInvoke(delegate()
            {
                MessageBox.Show("服务器无法访问");
            });
        }

        /// <summary>
        /// The logout reply body is ignored; only errors and timeouts are reported.
        /// </summary>
        private void OnReceive(string str)
        {
   
        }

        private void OnConnectionTimeout()
        {
            Dispatcher.BeginInvoke(delegate()
            {
                MessageBox.Show("连接服务器超时");
            });
        }

    }
}
