/*
 * Shows a transfer for confirmation and, once it is confirmed, runs a three-step server exchange
 * on one WebHttp client. Loaded fills the labels from the shared ManagementData.Submit request and
 * the account list in ManagementData.zhglzz, masking both account numbers. The button posts a
 * conversation request. OnReceive recognises each reply by its method name, requests a token with
 * the returned conversation id, and finally posts the transfer with that token and id. Each step
 * switches webH.mUrl before sending, any error reply stops the chain, and the shared data is saved
 * to and restored from page State across navigation.
 */
using System;
using System.Windows; 
using System.Windows.Controls; 
using System.Linq;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using RALTAVIO.Controller;
using RALTAVIO.Object.AllChinaBankAccount;

namespace RALTAVIO
{
    public partial class SureInformationPage : PhoneApplicationPage
    {
        /// <summary>
        /// One client serves all three calls; its URL is switched before each step.
        /// </summary>
        WebHttp webH = new WebHttp(GetAppadress.str+"PsnAccountQueryAccountDetail.do");
        /// <summary>
        /// Source account id from the navigation query string; it stays empty when the query has no
        /// accountId key.
        /// </summary>
        string accountId="";
        /// <summary>
        /// Set from the conversation reply and reused when the token reply arrives, so the final
        /// submit carries the same conversation.
        /// </summary>
        string conversationId = "";
        public SureInformationPage()
        {
            InitializeComponent();
            // Handlers are attached once here, and all three replies come back through OnReceive.
            webH.OnError += new WebHttp.FireError(OnError);
            webH.OnReceive += new WebHttp.FireReceive(OnReceive);
            webH.OnConnectionTimeout += new WebHttp.ConnectionTimeout(OnConnectionTimeout);
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e) {
            //刷新界面
            if (this.NavigationContext.QueryString.Keys.Contains("accountId")) {
                accountId = this.NavigationContext.QueryString["accountId"].ToString();
            }
            // Every label reads the first request in ManagementData.Submit, so that request and
            // its params must be filled before this page loads.
            zzje.Text = ManagementData.Submit.request[0].@params.Amount;
            bzxx.Text = ManagementData.Submit.request[0].@params.remark;
            // Each lookup expects exactly one entry with the matching code: SingleOrDefault throws
            // on duplicates, and no match leaves null before .name is read.
            bz.Text = ManagementData.changeCurrency.SingleOrDefault(t => t.code == ManagementData.Submit.request[0].@params.currency).name;
            chbz.Text = ManagementData.changeCashRemit.SingleOrDefault(t => t.code == ManagementData.Submit.request[0].@params.cashRemit).name;
            // The destination number is found by the submit's toAccountId in the first response's
            // account list, while the source below uses accountId from the query.
            zrzf.Text = xinhao( ManagementData.zhglzz.response[0].result.SingleOrDefault(t => t.accountId == ManagementData.Submit.request[0].@params.toAccountId).accountNumber);
            zczf.Text = xinhao( ManagementData.zhglzz.response[0].result.SingleOrDefault(t => t.accountId == accountId).accountNumber);
        }

         #region 账号处理
        /// <summary>
        /// 账号星号显示
        /// </summary>
        /// <param name="value">账号</param>
        /// <returns></returns>
        public string xinhao(string value)
        {
            // Keeps the first and last four characters around six stars, e.g. 1234567890123456
            // becomes 1234******3456; the value needs at least four characters or Substring
            // throws.
            return value.ToString().Substring(0, 4) + "******" + value.ToString().Substring(value.ToString().Length - 4, 4);
        }  
        #endregion
        #region 与服务器交互
        /// <summary>
        /// Network failures and timeouts end the chain the same way: a message, then the overlay
        /// hidden and the button re-enabled.
        /// </summary>
        private void OnError(Exception ex)
        {
            // BeginInvoke queues the work on the UI thread, which MessageBox and the page controls
            // require.
            Dispatcher.BeginInvoke(() => { 
                MessageBox.Show("服务器无法访问");
                SetLoadVisible(false);//隐藏加载界面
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

        private void OnReceive(string str)
        {
            Dispatcher.BeginInvoke(() => {
                // Replies are told apart by searching the raw JSON text for the method name before
                // deserializing, so the match depends on the exact "method":"..." form with no
                // spaces.
                if (str.IndexOf("\"method\":\"PSNCreatConversation\"") >= 0)
                {
                    RCreatConversation receivePack = jsonAnalysis.Deserialize<RCreatConversation>(str);
                    if (receivePack.response[0].error == null)
                    {
                        // The URL must change before sending, since the client posts to whatever
                        // mUrl holds at that moment.
                        webH.mUrl = GetAppadress.str + "PSNGetTokenId.do";
                        // The conversation id is also stored in the shared Queryjyxq request.
                        ManagementData.Queryjyxq.request[0].conversationId = receivePack.response[0].result;
                        SGetTokenId requestdata = new SGetTokenId();
                        requestdata.request[0].conversationId = receivePack.response[0].result;
                        conversationId = receivePack.response[0].result;
                        webH.DoHttpWebRequest(jsonAnalysis.Serialize(requestdata));//生成交易码

                    }
                    else//好像有错误
                    {
                        MessageBox.Show(receivePack.response[0].error.message);
                        // Codes listed in ManagementData.errorcode send the user back to MainPage;
                        // for other codes the overlay is hidden so the user can tap again.
                        if (ManagementData.errorcode.Contains(receivePack.response[0].error.code))
                        {
                            NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
                        }
                        else
                        {
                            SetLoadVisible(false);//隐藏加载界面
                        }
                    }
                }
                //返回生成交易码ok
                if (str.IndexOf("\"method\":\"PSNGetTokenId\"") >= 0)
                {
                    RGetTokenId receivePack = jsonAnalysis.Deserialize<RGetTokenId>(str);
                    if (receivePack.response[0].error == null)
                    {
                        // The token from this reply and the conversation id saved earlier both go
                        // into the shared submit request, which is then serialized whole.
                        ManagementData.Submit.request[0].@params.token = receivePack.response[0].result;
                        webH.mUrl = GetAppadress.str + "PsnTransLinkTransferSubmit.do";
                        ManagementData.Submit.request[0].conversationId = conversationId;
                        webH.DoHttpWebRequest(jsonAnalysis.Serialize(ManagementData.Submit));  
                    }
                    else//好像有错误
                    {
                        MessageBox.Show(receivePack.response[0].error.message);
                        if (ManagementData.errorcode.Contains(receivePack.response[0].error.code))
                        {
                            NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
                        }
                        else
                        {
                            SetLoadVisible(false);//隐藏加载界面
                        }
                    }
             
                }
                //交易成功页面
                if (str.IndexOf("\"method\":\"PsnTransLinkTransferSubmit\"") >= 0)
                {
                    RLinkTransferSubmit receivePack = jsonAnalysis.Deserialize<RLinkTransferSubmit>(str);
                    if (receivePack.response[0].error == null)
                    {
                        SetLoadVisible(false);//隐藏加载界面
                        // The whole reply is escaped and passed as the str query value, so the
                        // success page receives the raw JSON.
                        NavigationService.Navigate(new Uri("/TradeSucceed.xaml?str="+Uri.EscapeDataString(str), UriKind.Relative));
                        ApplicationBar.IsVisible=false;
                    }
                    else//好像有错误
                    {
                        MessageBox.Show(receivePack.response[0].error.message);
                        if (ManagementData.errorcode.Contains(receivePack.response[0].error.code))
                        {
                            NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
                        }
                        else
                        {
                            SetLoadVisible(false);//隐藏加载界面
                        }
                    }
                }
            });

        }
        #endregion
         
        #region 功能按钮事件
        /// <summary>
        /// 右下角确定按钮
        /// </summary>       
        private void btnSure_Click(object sender, EventArgs e)
        {
            // A fresh request is built for each tap; its constructor supplies one CRequest with
            // method PSNCreatConversation and no params set.
            SCreatConversation requestdata = new SCreatConversation();
            webH.mUrl = GetAppadress.str + "PSNCreatConversation.do";
            // The overlay is shown before sending and is hidden again only by an error, a timeout
            // or a successful submit.
            SetLoadVisible(true);//显示加载界面 
            webH.DoHttpWebRequest(jsonAnalysis.Serialize(requestdata));
        } 
        #endregion

        /// <summary>
        /// 加载界面显示
        /// </summary>
        /// <param name="b">是否显示</param>
        private void SetLoadVisible(bool b)
        {
            // Disabling the first application bar button while loading stops a second tap from
            // starting another chain; the cast expects that button to be an
            // ApplicationBarIconButton.
            if (b)
            {
                load.Visibility = Visibility.Visible;
                (ApplicationBar.Buttons[0] as ApplicationBarIconButton).IsEnabled = false;
            }
            else
            {
                load.Visibility = Visibility.Collapsed;
                (ApplicationBar.Buttons[0] as ApplicationBarIconButton).IsEnabled = true;
            }
        }
        /// <summary>
        /// When page State holds saved copies, they replace the shared data so the labels can be
        /// rebuilt; the as casts give null if a stored object has another type.
        /// </summary>
        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            //恢复页面状态
            if (this.State.ContainsKey("Submit"))
            {
                ManagementData.Submit = this.State["Submit"] as RALTAVIO.Object.AllChinaBankAccount.SLinkTransferSubmit;
            }
            if (this.State.ContainsKey("zhglzz"))
            {
                ManagementData.zhglzz = this.State["zhglzz"] as RALTAVIO.Object.AllChinaBankAccount.RAllChinaBankAccount;
            }
            
        }     
        /// <summary>
        /// Both shared objects are stored whenever the page is left, including on the way to
        /// TradeSucceed.
        /// </summary>
        protected override void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs e)
        {
            //保留页面状态
            this.State["Submit"] = ManagementData.Submit;
            this.State["zhglzz"] = ManagementData.zhglzz;
        }  

    }
}
