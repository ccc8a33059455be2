/*
 * Shows the detail list of one account. When the page loads, it reads the account id, number, type
 * and nickname from the navigation query. It then sends one JSON detail request through WebHttp
 * and shows the loading overlay. The reply, error and timeout handlers all run their UI work
 * through the Dispatcher. The reply handler picks an item template from the account type, then
 * either binds the detail list or shows the server error and leaves the page.
 */
namespace RALTAVIO
{
    using RALTAVIO.Controller;
    using RALTAVIO.Object.AllChinaBankAccount;
    using RALTAVIO.View;
    using Microsoft.Phone.Controls;
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Net.NetworkInformation;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Ink;
    using System.Windows.Media.Animation;
    public partial class AccountDetailPage : PhoneApplicationPage
    {
        /// <summary>
        /// Built anew with the detail request URL on each Loaded event, so the handlers are
        /// attached to that fresh instance.
        /// </summary>
        WebHttp webH;
        /// <summary>
        /// Replaced by the deserialized reply in OnReceive; nothing reads it before that
        /// assignment.
        /// </summary>
        private RAccountDetail details = new RAccountDetail();
        /// <summary>
        /// Set from the query string and read only when the reply arrives. It stays empty if the
        /// query has no accountType, and an empty value matches no case in the switch.
        /// </summary>
        private string accountType = "";
        public AccountDetailPage()
        {
            InitializeComponent();
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            webH = new WebHttp(GetAppadress.str + "PsnAccountQueryAccountDetail.do");
            string accountid = "";
            // Each key is optional. A missing accountId leaves an empty id, which is still sent. A
            // missing number or nickname leaves the text the XAML gave those fields.
            if (NavigationContext.QueryString.Keys.Contains("accountId"))
            {
                accountid = NavigationContext.QueryString["accountId"].ToString();
            }
            if (NavigationContext.QueryString.Keys.Contains("accountNumber"))
            {
                this.zh.Text = NavigationContext.QueryString["accountNumber"].ToString();
            }
            if (NavigationContext.QueryString.Keys.Contains("accountType"))
            {
                accountType = NavigationContext.QueryString["accountType"].ToString();
            }
            if (NavigationContext.QueryString.Keys.Contains("nickName"))
            {
                this.zhnick.Text = NavigationContext.QueryString["nickName"].ToString();
            }
            // The handlers are attached before the request is sent, so every callback of this
            // request reaches the page.
            webH.OnError += OnError;
            webH.OnReceive += OnReceive;
            webH.OnConnectionTimeout += OnConnectionTimeout;

            SAccountDetail ss = new SAccountDetail();
            // request[0] must already exist on a new SAccountDetail; only the account id is filled
            // here.
            ss.request[0].@params.accountId = accountid;
            // The overlay is shown before sending, and only the handlers below hide it again.
            SetLoadVisible(true);
            webH.DoHttpWebRequest(jsonAnalysis.Serialize(ss));
        }

        /// <summary>
        /// On a failed request the overlay is hidden and the page stays open with no list bound.
        /// </summary>
        private void OnError(Exception ex)
        {
            this.Dispatcher.BeginInvoke(() =>
            {
                MessageBox.Show("服务器无法访问");
                this.load.Visibility = System.Windows.Visibility.Collapsed;
            });
        }

        private void OnReceive(string str)
        {
            this.Dispatcher.BeginInvoke(() =>
            {
                this.load.Visibility = System.Windows.Visibility.Collapsed;
                details = jsonAnalysis.Deserialize<RAccountDetail>(str);

                // Codes 119 and 188 use DataTemplate2, 101 uses DataTemplate3, and 140, 150, 152
                // and 170 use DataTemplate4. Any other value keeps the template the list already
                // has. The template is chosen before the error check, so it is set even when the
                // reply carries an error.
                switch (accountType)
                {
                    case "101":
                        this.zhxq.ItemTemplate = this.Resources["DataTemplate3"] as DataTemplate;
                        break;
                    case "119":
                        this.zhxq.ItemTemplate = this.Resources["DataTemplate2"] as DataTemplate;
                        break;
                    case "140":
                        this.zhxq.ItemTemplate = this.Resources["DataTemplate4"] as DataTemplate;
                        break;
                    case "150":
                        this.zhxq.ItemTemplate = this.Resources["DataTemplate4"] as DataTemplate;
                        break;
                    case "152":
                        this.zhxq.ItemTemplate = this.Resources["DataTemplate4"] as DataTemplate;
                        break;
                    case "170":
                        this.zhxq.ItemTemplate = this.Resources["DataTemplate4"] as DataTemplate;
                        break;
                    case "188":
                        this.zhxq.ItemTemplate = this.Resources["DataTemplate2"] as DataTemplate;
                        break;
                }


                // Only response[0] is read, so the reply must hold at least one response. A null
                // error means success, and the detail list becomes the data context.
                if (details.response[0].error == null)
                {
                    this.zhxq.DataContext = details.response[0].result.accountDetaiList;
                }
                else
                {
                    MessageBox.Show(details.response[0].error.message);
                    // Codes listed in ManagementData.errorcode send the user to the login page;
                    // every other error returns to the previous page.
                    if (ManagementData.errorcode.Contains(details.response[0].error.code))
                    {
                        this.NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
                    }
                    else
                    {
                        this.NavigationService.GoBack();
                    }
                }
            });
        }

        /// <summary>
        /// A timed-out request is handled like OnError: a message, the overlay hidden, and no list
        /// bound.
        /// </summary>
        private void OnConnectionTimeout()
        {
            this.Dispatcher.BeginInvoke(() =>
            {
                MessageBox.Show("连接服务器超时");
                this.load.Visibility = System.Windows.Visibility.Collapsed;
            });
        }

        /// <summary>
        /// Only called with true in this page; the handlers collapse the overlay directly.
        /// </summary>
        private void SetLoadVisible(bool b)
        {
            if (b)
            {
                this.load.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.load.Visibility = System.Windows.Visibility.Collapsed;
            }
        }
    }
}
