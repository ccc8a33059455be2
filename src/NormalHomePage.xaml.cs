/*
 * Home page shown after login. It binds a two-entry menu of page paths, icons and captions to zhgl
 * and shows the app version from GetAppadress.sVersion. It also intercepts the back key to confirm
 * exit. On confirmation it posts a logout request to the Logout.do endpoint and navigates to
 * MainPage at once, without waiting for the reply. Errors and timeouts from that request are
 * reported in message boxes queued on the Dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using RALTAVIO.Controller;
using RALTAVIO.Object.AllChinaBankAccount;
using System.Windows.Navigation;
using RALTAVIO.Object;
using Microsoft.Phone.Shell;
using RALTAVIO.Object.Login;
using RALTAVIO.View;
using RALTAVIO.Object.Logout;
namespace RALTAVIO
{
    public partial class NormalHomePage : PhoneApplicationPage
    {
        ILogout logoutjs = new ILogout();
        RLogout logoutrc = new RLogout();
        /// <summary>
        /// The endpoint URL is the shared base address plus Logout.do; the constructor wires its
        /// callbacks before any request can be sent.
        /// </summary>
        WebHttp webH = new WebHttp(GetAppadress.str + "Logout.do");
      
        public NormalHomePage()
        {
            InitializeComponent();
            webH.OnError += OnError;
            webH.OnReceive += OnReceive;
            webH.OnConnectionTimeout += OnConnectionTimeout;
            version.Text = "中银掌上行 V" + GetAppadress.sVersion;
        }

      
        public List<ListItem> Account = new List<ListItem>()
        {           
            new ListItem() {URLPage="/AccountPage.xaml",ImgPath="/RALTAVIO;component/sucai/4.PNG",Caption="账户详情"},
            new ListItem() {URLPage="/TradePage.xaml",ImgPath="/RALTAVIO;component/sucai/5.PNG",Caption="交易明细"},
        };

        WebHttp webHs = new WebHttp();

        public class ListItem
        {
            public string URLPage { get; set; }
            public string ImgPath { get; set; }
            public string Caption { get; set; }

        }
        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            zhgl.DataContext = Account;
        }
        private void OnError(Exception ex)
        {
            this.Dispatcher.BeginInvoke(delegate
            {
                MessageBox.Show("服务器无法访问");
            });
        }
        private void OnReceive(String str)
        {
            this.Dispatcher.BeginInvoke(delegate
            {
                if (str.IndexOf("\"method\":\"Logout\"") >= 0)
                {

                }
            });
        }
        private void OnConnectionTimeout()
        {
            this.Dispatcher.BeginInvoke(delegate
            {
                MessageBox.Show("连接服务器超时");
            });
        }

        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            base.OnBackKeyPress(e);
            MessageBoxResult result = MessageBox.Show("您确定退出中国银行中银掌上行?", "", MessageBoxButton.OKCancel);
            // Cancel is set in both branches, so the back key never leaves the page through the
            // default back navigation; on OK the page instead sends the logout and navigates
            // forward to MainPage.
            if (result != MessageBoxResult.OK)
            {
                e.Cancel = true;
            }
            else
            {
                e.Cancel = true;
                // The request is sent before navigating and is not awaited, so a slow or failed
                // logout does not hold the user on this page.
                webH.DoHttpWebRequest(jsonAnalysis.Serialize(logoutjs));
                NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
            }
        }
    }
}
