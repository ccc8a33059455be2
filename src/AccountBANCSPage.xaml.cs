/*
 * Shows the sub-entries of one account. On first load it posts the accountId from the query string
 * to the account-detail endpoint. The reply is stored in the shared ManagementData.Detail and
 * turned into cdNumberType rows bound to zhxq. Tapping a row's link opens the detail page for that
 * entry and sets loaded, so coming back does not repeat the request. The error, timeout and reply
 * handlers all hide the load indicator, and the page State keeps Detail across navigation.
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
using RALTAVIO.Object.AllChinaBankAccount;
using System.Windows.Navigation;
using RALTAVIO.Object;
using RALTAVIO.View;
namespace RALTAVIO
{
    public partial class AccountBANCSPage : PhoneApplicationPage
    {
        /// <summary>
        /// One WebHttp per page instance; the constructor wires its three callbacks, so every
        /// reply, error or timeout for this page arrives through OnError, OnReceive or
        /// OnConnectionTimeout.
        /// </summary>
        WebHttp webH = new WebHttp(GetAppadress.str + "PsnAccountQueryAccountDetail.do");

        string accountNumber = "";
        string accountId = "";
        List<cdNumberType> list = new List<cdNumberType>();
        /// <summary>
        /// Stays false until a link is tapped; PhoneApplicationPage_Loaded sends the request only
        /// while it is false, because Loaded fires again on returning from the detail page.
        /// </summary>
        bool loaded;
        public AccountBANCSPage()
        {
            InitializeComponent();
            webH.OnError += OnError;
            webH.OnReceive += OnReceive;
            webH.OnConnectionTimeout += OnConnectionTimeout;
            webH.time = 3000;
            loaded = false;
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            // If both accountId and accountNumber are passed, zh ends up showing accountNumber
            // because it is assigned second; if accountId is absent, the request goes out with an
            // empty accountId.
            if (NavigationContext.QueryString.Keys.Contains("accountId"))
            {
                accountId = NavigationContext.QueryString["accountId"].ToString();
                zh.Text = accountId;
            }
            if (NavigationContext.QueryString.Keys.Contains("accountNumber"))
            {
                accountNumber = NavigationContext.QueryString["accountNumber"].ToString();
                zh.Text = accountNumber;
            }

            if (NavigationContext.QueryString.Keys.Contains("nickName"))
            {
                zhnick.Text = NavigationContext.QueryString["nickName"].ToString();
            }



            if (!loaded)
            {
                SAccountDetail dataJson = new SAccountDetail();
                // request[0] must already exist in a new SAccountDetail, since this line indexes
                // it directly; only accountId is set.
                dataJson.request[0].@params.accountId = accountId;
                this.SetLoadVisible(true);
                webH.DoHttpWebRequest(jsonAnalysis.Serialize(dataJson));
            }

        }
        private void OnError(Exception ex)
        {
            // Work is queued on the page Dispatcher so the MessageBox and the load indicator are
            // touched on the UI thread.
            this.Dispatcher.BeginInvoke(delegate
            {
                MessageBox.Show("服务器无法访问");
                this.SetLoadVisible(false);
            });
        }
        private void OnReceive(String str)
        {
            this.Dispatcher.BeginInvoke(delegate
            {
                // The parsed reply replaces the shared ManagementData.Detail before the error
                // check, so even an error reply overwrites it, and OnNavigatedFrom later saves
                // whatever is there.
                ManagementData.Detail = jsonAnalysis.Deserialize<RAccountDetail>(str);
                this.SetLoadVisible(false);
                if (ManagementData.Detail.response[0].error == null)
                {
                    list.Clear();
                    // Each detail entry becomes one row: cdNumber is kept for the link, and
                    // NumberShow joins volume number, cdNumber and book balance with slashes, e.g.
                    // 01, 0002 and 500.00 give 01/0002/500.00. The list is cleared first so a
                    // repeated reply does not duplicate rows.
                    for (int i = 0; i < ManagementData.Detail.response[0].result.accountDetaiList.Count; i++)
                    {
                        list.Add(new cdNumberType()
                        {
                            cdNumber = ManagementData.Detail.response[0].result.accountDetaiList[i].cdNumber,
                            NumberShow = ManagementData.Detail.response[0].result.accountDetaiList[i].volumeNumber + "/" + ManagementData.Detail.response[0].result.accountDetaiList[i].cdNumber + "/" + ManagementData.Detail.response[0].result.accountDetaiList[i].BookBalance
                        });
                    }
                    zhxq.DataContext = list;
                }
                else
                {
                    MessageBox.Show(ManagementData.Detail.response[0].error.message);
                }
            });
        }

        public class cdNumberType
        {
            public string cdNumber { get; set; }
            public string NumberShow { get; set; }
        }

        private void OnConnectionTimeout()
        {
            this.Dispatcher.BeginInvoke(delegate
            {
                MessageBox.Show("连接服务器超时");
                this.SetLoadVisible(false);
            });
        }

        private void HyperlinkButton_Click(object sender, RoutedEventArgs e)
        {
            HyperlinkButton clickedLink = (HyperlinkButton)sender;

            // The link's Content is sent as cdNumber together with this page's accountNumber; only
            // the nickname passes through Uri.EscapeDataString, so spaces or Chinese characters in
            // it survive the query string.
            string url = String.Format("/AccountBANCSDetailPage.xaml?cdNumber={0}&accountNumber={1}&nickName={2}", clickedLink.Content, accountNumber, Uri.EscapeDataString(zhnick.Text));
            // Set before navigating so the Loaded handler skips the request when the user comes
            // back.
            loaded = true;
            NavigationService.Navigate(new Uri(url, UriKind.Relative));
        }

        private void SetLoadVisible(bool b)
        {
            if (b)
            {
                load.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                load.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            // Restores Detail from the page State if OnNavigatedFrom saved one; otherwise the
            // shared value is left as it is.
            if (State.ContainsKey("Detail"))
            {
                ManagementData.Detail = State["Detail"] as RAccountDetail;
            }
        }

        protected override void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs e)
        {
            State["Detail"] = ManagementData.Detail;
        }
    }
}
