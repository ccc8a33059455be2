/*
 * Prepares a transaction-history query for one account. On first load it asks the server for its
 * current date and presets the range to the seven days ending then. For most account types it then
 * reuses the same WebHttp, pointed at the account-detail endpoint, to list the account's
 * currencies for the currency picker. The user's currency, cash/remit and date choices are written
 * into the shared ManagementData.Queryjyxq request, which must already hold the accountId. Once
 * the range passes the three-month check, the page opens TradeListPage.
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
using Microsoft.Phone.Shell;
using System.Windows.Navigation;
using RALTAVIO.View;
using RALTAVIO.Object;
namespace RALTAVIO
{
    public partial class TradeDetailPage : PhoneApplicationPage
    {
        /// <summary>
        /// Account-detail request; its accountId is copied from ManagementData.Queryjyxq when the
        /// date reply arrives.
        /// </summary>
        SAccountDetail sa = new SAccountDetail();
        RAccountDetail details = new RAccountDetail();
        /// <summary>
        /// Currency names shown in CcurrencyCode, one per distinct currency of the account.
        /// </summary>
        private List<string> Ccurrency = new List<string>();
        private List<string> CcashRemitList = new List<string>();

        WebHttp webH = new WebHttp(GetAppadress.str + "PsnCommonQuerySystemDateTime.do");
        /// <summary>
        /// Set when loading ends for account types 150 and 152, or when the account-detail reply
        /// arrives, so Loaded does not repeat the requests when the user returns from the trade
        /// list.
        /// </summary>
        bool loaded;

        string accountNumber = "";
        string nickName = "";
        string accountType = "";
        public TradeDetailPage()
        {
            InitializeComponent();
            webH.OnError += OnError;
            webH.OnReceive += OnReceive;
            webH.OnConnectionTimeout += OnConnectionTimeout;
            loaded = false;
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            if (NavigationContext.QueryString.Keys.Contains("accountNumber"))
            {

                accountNumber = NavigationContext.QueryString["accountNumber"].ToString();
            }

            if (NavigationContext.QueryString.Keys.Contains("nickName"))
            {
                nickName = NavigationContext.QueryString["nickName"].ToString();
            }
            // bm is written only when a nickname was passed, otherwise it keeps whatever it showed
            // before; zh always shows the account number.
            if (nickName == "")
            {
                zh.Text = accountNumber;
            }
            else
            {
                zh.Text = accountNumber;
                bm.Text = nickName;
            }

            if (NavigationContext.QueryString.Keys.Contains("accountType"))
            {
                accountType = NavigationContext.QueryString["accountType"].ToString();
            }

            // Loading always starts with the server date; the detail request follows from
            // OnReceive.
            if (!loaded)
            {
                this.SetLoadVisible(true);
                SsystemDateTime sst = new SsystemDateTime();
                webH.DoHttpWebRequest(jsonAnalysis.Serialize(sst));
            }


        }

        private void OnError(Exception ex)
        {
            this.Dispatcher.BeginInvoke(delegate
            {
                MessageBox.Show("服务器无法访问");
                this.SetLoadVisible(false);
            });
        }

        private void OnReceive(String str)
        {
            // Queued on the Dispatcher so the pickers, message boxes and navigation run on the UI
            // thread.
            this.Dispatcher.BeginInvoke(delegate
            {
                // Any reply that does not contain this exact method text is treated as the
                // account-detail reply, so the match depends on the server writing the method
                // field with no spaces around the colon.
                if (str.IndexOf("\"method\":\"PsnCommonQuerySystemDateTime\"") >= 0)
                {
                    RsystemDateTime system = jsonAnalysis.Deserialize<RsystemDateTime>(str);
                    if (system.response[0].error == null)
                    {
                        // The range defaults to the seven days ending at the server's date, e.g.
                        // an end on the 15th gives a start on the 8th; using the server's date
                        // keeps the range independent of the phone's clock.
                        end.Value = system.response[0].result.dateTme;
                        TimeSpan ts = new TimeSpan(7, 0, 0, 0);
                        start.Value = end.Value - (ts);

                        sa.request[0].@params.accountId = ManagementData.Queryjyxq.request[0].@params.accountId;

                        // For account types 150 and 152 no currency list is fetched: both pickers
                        // are hidden and loading ends here.
                        if (accountType == "150" || accountType == "152")
                        {
                            CcurrencyCode.Visibility = Visibility.Collapsed;
                            CcashRemit.Visibility = Visibility.Collapsed;
                            this.SetLoadVisible(false);
                            loaded = true;
                        }
                        else
                        {
                            // Changing mUrl retargets this WebHttp, so the detail request reuses
                            // the same callbacks and its reply comes back through the else branch
                            // of this method.
                            webH.mUrl = GetAppadress.str + "PsnAccountQueryAccountDetail.do";
                            webH.DoHttpWebRequest(jsonAnalysis.Serialize(sa));
                        }

                    }
                    else
                    {
                        MessageBox.Show(system.response[0].error.message);
                        // Error codes listed in ManagementData.errorcode send the user to
                        // MainPage; any other error returns to the previous page.
                        if (ManagementData.errorcode.Contains(system.response[0].error.code))
                        {
                            NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
                        }
                        else
                        {
                            NavigationService.GoBack();
                        }
                    }
                }
                else
                {
                    // loaded is set before parsing, so even an error reply stops Loaded from
                    // requesting again.
                    loaded = true;
                    details = jsonAnalysis.Deserialize<RAccountDetail>(str);



                    this.SetLoadVisible(false);
                    if (details.response[0].error == null)
                    {
                        Ccurrency.Clear();

                        // Entries with currency codes 035 or 034 are left out. Every other code is
                        // mapped to its display name through ManagementData.changeCurrency and
                        // added only if not already present, so two entries in the same currency
                        // give one picker item.
                        for (int i = 0; i < details.response[0].result.accountDetaiList.Count; i++)
                        {
                            string strCcurrency = details.response[0].result.accountDetaiList[i].currencyCode;//账户币种

                            if (strCcurrency == "035" || strCcurrency == "034")
                            {
                            }
                            else
                            {
                                string strCurrency = "";
                                // SingleOrDefault throws if changeCurrency holds the code more
                                // than once. A code with no match leaves strCurrency empty, and an
                                // empty name is then added once.
                                if (ManagementData.changeCurrency.SingleOrDefault<Currency>(t => t.code == strCcurrency) != null)//账户类型对接询价接口币种类型
                                {
                                    strCurrency = ManagementData.changeCurrency.SingleOrDefault<Currency>(t => t.code == strCcurrency).name;//账户类型对接询价接口币种类型
                                }
                                if (!Ccurrency.Contains(strCurrency))
                                {
                                    Ccurrency.Add(strCurrency);
                                }
                            }
                        }
                        CcurrencyCode.DataContext = Ccurrency;
                    }
                    else
                    {
                        MessageBox.Show(details.response[0].error.message);
                        if (ManagementData.errorcode.Contains(details.response[0].error.code))
                        {
                            NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
                        }
                        else
                        {
                            NavigationService.GoBack();
                        }
                    }
                }
            });
        }
        private void OnConnectionTimeout()
        {
            this.Dispatcher.BeginInvoke(delegate
            {
                MessageBox.Show("连接服务器超时");
                this.SetLoadVisible(false);
            });
        }

        /// <summary>
        /// Choosing the RMB item hides the cash/remit picker and forces cashRemit to 00; any other
        /// currency shows the picker. The currency code is then looked up by display name and
        /// written to Queryjyxq, and it is left unchanged if the name has no match.
        /// </summary>
        private void CcurrencyCode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (CcurrencyCode != null)
            {
                if (CcurrencyCode.SelectedItem.ToString() == "人民币元")
                {
                    CcashRemit.Visibility = Visibility.Collapsed;
                    ManagementData.Queryjyxq.request[0].@params.cashRemit = "00";
                }
                else
                {
                    CcashRemit.Visibility = Visibility.Visible;
                }

                if (ManagementData.changeCurrency.SingleOrDefault<Currency>(t => t.name == CcurrencyCode.SelectedItem.ToString()) != null)
                {
                    ManagementData.Queryjyxq.request[0].@params.currency = ManagementData.changeCurrency.SingleOrDefault<Currency>(t => t.name == CcurrencyCode.SelectedItem.ToString()).code;
                }

            }
        }

        private void btnSure_Click(object sender, EventArgs e)
        {
            // Both pickers are read through Nullable.Value, which throws if a picker holds no
            // date.
            DateTime start = this.start.Value.Value;
            DateTime end = this.end.Value.Value;
            if (start.ToString().Length == 0)
            {
                MessageBox.Show("请输入起始日期！");
                return;
            }
            if (end.ToString().Length == 0)
            {
                MessageBox.Show("请输入结束日期！");
                return;
            }
            // The range rule counts calendar months. A gap of more than three months within the
            // same year or into the next year is refused. A gap of exactly three months is refused
            // only when the end day is later than the start day, and any gap of two or more years
            // is refused.
            if (end.Date < start.Date)
            {
                MessageBox.Show("查询交易的结束日期不能早于开始日期，请重新选择！");
                return;
            }
            // E.g. with a start on the 10th of month 1, an end on the 10th of month 4 passes and
            // an end on the 11th of month 4 is refused.
            if (end.Year - start.Year == 0)
            {
                if ((end.Month - start.Month) > 3)
                {
                    MessageBox.Show("查询的日期范围大于3个月，请重新输入！");
                    return;
                }
                else if ((end.Month - start.Month) == 3)
                {
                    if (end.Day > start.Day)
                    {
                        MessageBox.Show("查询的日期范围大于3个月，请重新输入！");
                        return;
                    }
                }
            }
            else if (end.Year - start.Year == 1)
            {
                // Across a year boundary the month gap is 12 + end month − start month; e.g. a
                // start in month 11 and an end in month 2 give 3, so a start on the 10th allows an
                // end up to the 10th.
                if ((12 + end.Month - start.Month) > 3)
                {
                    MessageBox.Show("查询的日期范围大于3个月，请重新输入！");
                    return;
                }
                else if ((12 + end.Month - start.Month) == 3)
                {
                    if (end.Day > start.Day)
                    {
                        MessageBox.Show("查询的日期范围大于3个月，请重新输入！");
                        return;
                    }
                }
            }
            else
            {
                MessageBox.Show("查询的日期范围大于3个月，请重新输入！");
                return;
            }

            // Dates go into the shared query as yyyy/MM/dd. Currency and cashRemit were already
            // written by the picker handlers, so TradeListPage can read the complete request from
            // ManagementData.Queryjyxq.
            ManagementData.Queryjyxq.request[0].@params.startDate = start.ToString("yyyy/MM/dd");

            ManagementData.Queryjyxq.request[0].@params.endDate = end.ToString("yyyy/MM/dd");
            // Only the nickname is escaped for the query string.
            NavigationService.Navigate(new Uri("/TradeListPage.xaml?accountNumber=" + accountNumber + "&nickName=" + Uri.EscapeDataString(nickName), UriKind.Relative));
        }

        private void CcashRemit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (CcashRemit != null)
            {
                // Cash maps to 01 and remittance to 02. Any other item keeps the previous
                // CcashRemitCodeValue, which starts at 00, and that value is written to Queryjyxq
                // either way.
                switch (CcashRemit.SelectedItem.ToString())
                {
                    case "现钞":
                        CcashRemitCodeValue = "01";
                        break;
                    case "现汇":
                        CcashRemitCodeValue = "02";
                        break;
                    default:
                        break;
                }
                ManagementData.Queryjyxq.request[0].@params.cashRemit = CcashRemitCodeValue;
            }
        }
        string CcurrencyCodeValue = "001";
        string CcashRemitCodeValue = "00";
        private void SetLoadVisible(bool b)
        {
            // While loading, the first application bar button is disabled, so the query cannot be
            // confirmed before the currency list and default dates are in place.
            if (b)
            {
                load.Visibility = System.Windows.Visibility.Visible;
                (base.ApplicationBar.Buttons[0] as ApplicationBarIconButton).IsEnabled = false;
            }
            else
            {
                load.Visibility = System.Windows.Visibility.Collapsed;
                (base.ApplicationBar.Buttons[0] as ApplicationBarIconButton).IsEnabled = true;
            }
        }
    }
}
