/*
 * Collects a transfer from the page's account to another account in the shared list and then
 * navigates to SureInformationPage. On first load it reads accountId, accountType and
 * accountNumber from the query string and fills the destination picker from ManagementData.zhglzz.
 * Unless the type is 104, it also asks PsnAccountQueryAccountDetail.do for the account's
 * currencies to fill the currency picker. The pickers and text handlers write straight into
 * ManagementData.Submit.request[0].@params, which the constructor replaces with a new
 * SLinkTransferSubmit. OnNavigatedFrom and OnNavigatedTo carry zhglzz through the page State.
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
using Microsoft.Phone.Shell;
using System.Windows.Navigation;
using RALTAVIO.Object;
using RALTAVIO.Object.AllChinaBankAccount;

namespace RALTAVIO
{
    public partial class SetAssociationAccount : PhoneApplicationPage
    {
        // 构造函数
        public SetAssociationAccount()
        {
            // webH is a field initializer that has already run, so these handlers are in place
            // before Loaded sends the detail request.
            InitializeComponent();
            webH.OnError += OnError;
            webH.OnReceive += OnReceive;
            webH.OnConnectionTimeout += OnConnectionTimeout;
            // A new SLinkTransferSubmit is created each time this page is constructed. Every
            // handler below writes into ManagementData.Submit.request[0].@params, so the
            // transfer values live there rather than on this page.
            RALTAVIO.Controller.ManagementData.Submit = new SLinkTransferSubmit();
            // loaded becomes true only when OnReceive gets a reply. Until then each Loaded event
            // rebuilds the picker lists and, for types other than 104, sends the request again.
            this.loaded = false;
        }
        #region 实例化

        #region 公共类
        bool loaded;

        /// <summary>
        /// Destination picker item. content is the text shown, and accountId is what is stored as
        /// toAccountId when the item is picked.
        /// </summary>
        public class SelectList
        {
            public string content { get; set; }
            public string accountId { get; set; }
        }

        /// <summary>
        /// Cleared at the start of each rebuild in PhoneApplicationPage_Loaded, so no item is added
        /// twice.
        /// </summary>
        List<SelectList> s = new List<SelectList>();
        #endregion

        #region 交易模块
        //账户详情
        RALTAVIO.Object.AllChinaBankAccount.RAccountDetail details = new RAccountDetail();
        #endregion

        // 服务器连接对象
        RALTAVIO.Controller.WebHttp webH = new RALTAVIO.Controller.WebHttp(RALTAVIO.Controller.GetAppadress.str + "PsnAccountQueryAccountDetail.do");

        #endregion
        /// <summary>
        /// Set from the query string on load; each stays empty when its key is absent.
        /// </summary>
        string accountId = "";
        string accountType = "";

        /// <summary>
        /// 加载事件
        /// </summary>
        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Shown on every Loaded, because btnSure_Click hides the bar just before it navigates
            // away.
            ApplicationBar.IsVisible = true;
            if (!this.loaded)
            {
                s.Clear();
                #region
                if (NavigationContext.QueryString.Keys.Contains("accountId"))
                {
                    accountId = NavigationContext.QueryString["accountId"].ToString();
                }
                if (NavigationContext.QueryString.Keys.Contains("accountType"))
                {
                    accountType = NavigationContext.QueryString["accountType"].ToString();
                }
                if (NavigationContext.QueryString.Keys.Contains("accountNumber"))
                {
                    // Looks the account up in zhglzz by the accountId read just above, so
                    // accountId has to be read first. A stored nickname fills bm; without one only
                    // the account number is shown.
                    string nickName = RALTAVIO.Controller.ManagementData.zhglzz.response[0].result.SingleOrDefault(t => t.accountId == this.accountId).nickName;
                    if (nickName != null && nickName != "")
                    {
                        zhhao.Text = NavigationContext.QueryString["accountNumber"].ToString();
                        bm.Text = nickName;
                    }
                    else
                    {
                        zhhao.Text = NavigationContext.QueryString["accountNumber"].ToString();
                    }
                }



                #endregion
                // The source is the page's own account. SelectAccount_SelectionChanged sets
                // toAccountId later.
                RALTAVIO.Controller.ManagementData.Submit.request[0].@params.fromAccountId = accountId;
                //获取账户详情
                foreach (var i in RALTAVIO.Controller.ManagementData.zhglzz.response[0].result.Where(t => t.accountId != accountId))
                {
                    // Every other account becomes a choice. Numbers longer than four characters
                    // are masked in place on the shared zhglzz items, keeping the first and last
                    // four: 1234567890123456 becomes 1234******3456. Masking that result again
                    // gives the same text, so a repeat Loaded pass leaves it unchanged.
                    if (i.accountNumber != null)
                    {
                        if (i.accountNumber.ToString().Length > 4)
                        {
                            i.accountNumber = i.accountNumber.ToString().Substring(0, 4) + "******" + i.accountNumber.ToString().Substring(i.accountNumber.ToString().Length - 4, 4);
                        }
                    }
                    // For four specific pairs of type and nickname the picker shows the account
                    // number. Any other nickname is shown as it is, and a null nickname falls back
                    // to the number.
                    if (i.nickName != null)
                    {
                        if (i.accountType == "104" && i.nickName == "长城信用卡")
                        {
                            s.Add(new SelectList { content = i.accountNumber, accountId = i.accountId });
                        }
                        else if (i.accountType == "101" && i.nickName == "普通活期")
                        {
                            s.Add(new SelectList { content = i.accountNumber, accountId = i.accountId });
                        }
                        else if (i.accountType == "188" && i.nickName == "活期一本通")
                        {
                            s.Add(new SelectList { content = i.accountNumber, accountId = i.accountId });
                        }
                        else if (i.accountType == "119" && i.nickName == "长城电子借记卡")
                        {
                            s.Add(new SelectList { content = i.accountNumber, accountId = i.accountId });
                        }

                        else
                        {
                            s.Add(new SelectList { content = i.nickName, accountId = i.accountId });
                        }
                    }
                    else
                    {
                        s.Add(new SelectList { content = i.accountNumber, accountId = i.accountId });
                    }
                }
                SelectAccount.DataContext = s;
                // Type 104 sends no detail request. The currency picker gets one fixed entry and
                // the panel is hidden, and with no reply loaded stays false.
                if (this.accountType != "104")
                {
                    SetLoadVisible(true);
                    RALTAVIO.Object.AllChinaBankAccount.SAccountDetail ad = new RALTAVIO.Object.AllChinaBankAccount.SAccountDetail();
                    //公共上送请求实体的方法
                    ad.request[0].@params.accountId = accountId;
                    webH.DoHttpWebRequest(RALTAVIO.Controller.jsonAnalysis.Serialize(ad));
                }
                else
                {
                    SetLoadVisible(false);
                    CcurrencyCode.DataContext = new List<string> { "人民币元" };
                }
            }
        }
        /// <summary>
        /// Currency choices built from the detail reply. ListPicker_SelectionChanged maps the
        /// picked display text back to its currency and cash-remit codes through this list.
        /// </summary>
        List<CcurrencySelect> cs = new List<CcurrencySelect>();
        public class CcurrencySelect
        {
            public string currencyCode { get; set; }
            public string cashRemit { get; set; }
            public string content { get; set; }
        }
        /// <summary>
        /// Display texts bound to CcurrencyCode; each entry is the content of the cs item at the
        /// same index.
        /// </summary>
        List<string> Cc = new List<string>();
        string CcurrencyCodeValue = "001";
        #region 解构

        #region 点击事件
        /// <summary>
        /// 确定按钮事件响应
        /// </summary>
        private void btnSure_Click(object sender, EventArgs e)
        {
            #region 非空、正则验证
            //非空验证
            if (SelectAccount.SelectedItem == null)
            {
                // The checks run in order and return at the first failure, so only one message is
                // shown per press.
                MessageBox.Show("请输入转入账户！");
                return;
            }
            if (CcurrencyCode.SelectedItem.ToString() == "")
            {
                MessageBox.Show("请选择币种和钞汇标志！");
                return;
            }
            if (money.Text.Trim().ToString() == "")
            {
                MessageBox.Show("请输入交易金额！");
                return;
            }
            //各币种不为日元时：整数位15位、小数位2位，整数位无0开头
            if (!RALTAVIO.Controller.Check.checkMoneyString(this.money.Text, RALTAVIO.Controller.Check.canInputZeroMoney) && RALTAVIO.Controller.ManagementData.Submit.request[0].@params.currency != "027")
            {
                MessageBox.Show("您输入的金额格式不正确,请重新输入！");

                return;
            }
            // The two format checks exclude each other on currency. 027 uses japanAmountRegEx, and
            // any other value, including null before a currency is picked, uses canInputZeroMoney.
            if (!RALTAVIO.Controller.Check.checkMoneyString(this.money.Text,RALTAVIO.Controller.Check.japanAmountRegEx) && RALTAVIO.Controller.ManagementData.Submit.request[0].@params.currency == "027")
            {
                MessageBox.Show("您输入的金额格式不正确,请重新输入！");
                return;
            }
            #endregion
            // The remark is copied only here, at submit time, while money_TextChanged stores the
            // amount on every edit.
            RALTAVIO.Controller.ManagementData.Submit.request[0].@params.remark=furInfo.Text;
            ApplicationBar.IsVisible = false;
            // Only accountId travels in the URI; the other transfer values are in
            // ManagementData.Submit.
            NavigationService.Navigate(new Uri("/SureInformationPage.xaml?accountId="+accountId, UriKind.Relative));

        }

        /// <summary>
        /// 服务器出错时调用处理
        /// </summary>
        private void OnError(Exception ex)
        {
            // Runs on the UI thread: a message, the panel hidden, and back one page when a page
            // exists to go back to.
            this.Dispatcher.BeginInvoke(() =>
            {
                MessageBox.Show("服务器无法访问");
                SetLoadVisible(false);
                if(NavigationService.CanGoBack)
                NavigationService.GoBack();
            });
        }
        /// <summary>
        /// 接收服务器返回处理
        /// </summary>
        private void OnReceive(string str)
        {

            // Runs on the UI thread. loaded is set for any reply, but only a reply whose text
            // contains the exact fragment "method":"PsnAccountQueryAccountDetail" is parsed; other
            // replies are ignored.
            Dispatcher.BeginInvoke(() =>
            {
                this.loaded = true;
                if (str.IndexOf("\"method\":\"PsnAccountQueryAccountDetail\"") >= 0)
                {
                    this.details = RALTAVIO.Controller.jsonAnalysis.Deserialize<RALTAVIO.Object.AllChinaBankAccount.RAccountDetail>(str);
                    SetLoadVisible(false);
                    if (this.details.response[0].error == null)
                    {
                        cs.Clear();
                        Cc.Clear();
                        // Fills cs and Cc in step. The display text joins the currency name and
                        // the cash-remit name, and each part is empty when its code is not in the
                        // lookup list. Cash-remit code 00 never adds a name, because the lookup
                        // condition excludes it.
                        for (int i = 0; i < details.response[0].result.accountDetaiList.Count; i++)
                        {
                            string StrCurrencyCode = details.response[0].result.accountDetaiList[i].currencyCode;
                            // Entries with currency code 035 or 034 are left out of both lists.
                            if (StrCurrencyCode != "035" && StrCurrencyCode != "034")
                            {
                                string StrCashRemit = details.response[0].result.accountDetaiList[i].cashRemit;
                                string s1 = "";
                                string s2 = "";
                                if (RALTAVIO.Controller.ManagementData.changeCurrency.SingleOrDefault(t => t.code == StrCurrencyCode) != null)
                                {
                                    s1 = RALTAVIO.Controller.ManagementData.changeCurrency.SingleOrDefault(t => t.code == StrCurrencyCode).name;
                                }
                                if (RALTAVIO.Controller.ManagementData.changeCashRemit.SingleOrDefault(t => t.code == StrCashRemit && StrCashRemit != "00") != null)
                                {
                                    s2 = RALTAVIO.Controller.ManagementData.changeCashRemit.SingleOrDefault(t => t.code == StrCashRemit).name;
                                }
                                string s = s1 + s2;
                                cs.Add(new CcurrencySelect { currencyCode = StrCurrencyCode, cashRemit = StrCashRemit, content = s });
                                Cc.Add(s);
                            }
                        }
                        CcurrencyCode.DataContext = Cc;
                    }
                    else
                    {
                        MessageBox.Show(details.response[0].error.message);
                        // Codes in ManagementData.errorcode go to MainPage; any other code goes
                        // back when possible.
                        if (RALTAVIO.Controller.ManagementData.errorcode.Contains(details.response[0].error.code))
                        {
                            NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
                        }
                        else
                        {
                            if(NavigationService.CanGoBack)
                            NavigationService.GoBack();
                        }
                    }
                }
            });
        }

        /// <summary>
        /// 连接超时
        /// </summary>
        private void OnConnectionTimeout()
        {
            // Timeouts are handled like OnError: a message, the panel hidden, and back one page
            // when possible.
            Dispatcher.BeginInvoke(() =>
            {
                MessageBox.Show("连接服务器超时");
                SetLoadVisible(false);
                if (NavigationService.CanGoBack)
                    NavigationService.GoBack();
 
            });
        }

        /// <summary>
        /// 选择币种时改变
        /// </summary>
        private void ListPicker_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // For type 104 nothing is written here. For other types the picked text is mapped back
            // through cs to its currency and cash-remit codes, and both are stored in Submit. The
            // amount is then cleared, so it is entered again and checked against the new
            // currency's format.
            if (CcurrencyCode != null)
            {
                if (this.accountType != "104")
                {
                    string s1 = cs.SingleOrDefault(t => t.content == CcurrencyCode.SelectedItem.ToString()).currencyCode;
                    string s2 = cs.SingleOrDefault(t => t.content == CcurrencyCode.SelectedItem.ToString()).cashRemit;
                    RALTAVIO.Controller.ManagementData.Submit.request[0].@params.currency = s1;
                    RALTAVIO.Controller.ManagementData.Submit.request[0].@params.cashRemit = s2;
                    money.Text = "";
                }
           }
        }
        /// <summary>
        /// 弹栈时取出
        /// </summary>
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // Restores the shared account list that OnNavigatedFrom saved in the page State. State
            // survives tombstoning, so zhglzz is back before Loaded reads it.
            if (this.State.ContainsKey("zhglzz"))
            {
                RALTAVIO.Controller.ManagementData.zhglzz = this.State["zhglzz"] as RALTAVIO.Object.AllChinaBankAccount.RAllChinaBankAccount;
            }
        }
        /// <summary>
        /// 压栈时保存
        /// </summary>
        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            // Saved on every navigation away, including the one to SureInformationPage.
            this.State["zhglzz"] = RALTAVIO.Controller.ManagementData.zhglzz;
        }
      
        private void SelectAccount_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.SelectAccount != null)
            {
                RALTAVIO.Controller.ManagementData.Submit.request[0].@params.toAccountId = (this.SelectAccount.SelectedItem as SelectList).accountId;
            }
        }

        private void money_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Holds the amount to the currency's format while the user types. For 027, any dot
            // drops the last character. For other currencies, a third decimal digit drops the last
            // character, so 12.345 becomes 12.34. SelectionStart moves the caret back to the end.
            string amount = this.money.Text.Trim().ToString();
            if (RALTAVIO.Controller.ManagementData.Submit.request[0].@params.currency == "027")
            {
                if (amount.IndexOf(".") >= 0)
                {
                    this.money.Text =amount.Substring(0,amount.Length-1);
                    this.money.SelectionStart = this.money.Text.Length;
                    return;
                }
            }
            else
            {
                if (amount.IndexOf(".") >= 0)
                {
                    if (amount.Substring(amount.IndexOf(".") + 1).Length > 2)
                    {
                        this.money.Text = amount.Substring(0, amount.Length - 1);
                        this.money.SelectionStart = this.money.Text.Length;
                    }
                }
            }
            // This stores the text read before any trimming. Setting Text above raises TextChanged
            // again, and that second call stores the trimmed value.
            RALTAVIO.Controller.ManagementData.Submit.request[0].@params.amount = amount;
        }
        #endregion

        #region 功能函数
        /// <summary>
        /// Besides toggling the loading panel, disables the first application bar button while
        /// loading and enables it afterwards, so it cannot be pressed while the detail request is
        /// pending.
        /// </summary>
        private void SetLoadVisible(bool b)
        {
            if (b)
            {
                load.Visibility = Visibility.Visible;
                ApplicationBar.Buttons.Cast<ApplicationBarIconButton>().ToList()[0].IsEnabled = false;
            }
            else
            {
                load.Visibility = Visibility.Collapsed;
                ApplicationBar.Buttons.Cast<ApplicationBarIconButton>().ToList()[0].IsEnabled = true;
            }
        }
        #endregion
        #endregion




        /// <summary>
        /// Caps the remark at 60 characters. A longer text, typed or pasted, is cut to its first 60
        /// and the caret moves to the end. The cut raises this handler again, which then finds 60
        /// and stops.
        /// </summary>
        private void furInfo_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (furInfo.Text.ToString().Length > 60)
            {
                furInfo.Text = furInfo.Text.ToString().Substring(0, 60);
                furInfo.SelectionStart = furInfo.Text.Length;
            }
        }
    }
}
