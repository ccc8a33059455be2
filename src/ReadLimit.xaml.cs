/*
 * Lets the user view and change a transaction limit through a chain of server calls, each started
 * from the previous reply. On construction the page opens a conversation, then queries the limits.
 * If a PB021 row is found, it fetches a security factor combination. Submitting validates the
 * input and sends a confirm request; a successful confirm requests a token, and the token reply
 * sends the setting request with the one-time password, after which the result page opens. Every
 * WebHttp instance reports to the same three handlers, and conversationID, FactorID and sMaxValue
 * carry state between the steps.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using RALTAVIO.Controller;
using Microsoft.Phone.Shell;
using RALTAVIO.View;
using RALTAVIO.Object.AllChinaBankAccount;
using System.Windows.Navigation;
using RALTAVIO.Object;
using RALTAVIO.Object.LimitModify;
using RALTAVIO.Object.ModifyUserInfo;

namespace RALTAVIO
{
    public partial class ReadLimit : PhoneApplicationPage
    {
        /// <summary>
        /// 记录下交易ID
        /// </summary>
        public string conversationID = "";
        /// <summary>
        /// 交易识别ID
        /// </summary>
        public string tokenID = "";

        /// <summary>
        /// Trimmed limit text saved at submit time; after a successful setting it is passed
        /// unchanged to LiModiResult as ModifyResut.
        /// </summary>
        public string sLimitValue = "";

        /// <summary>
        /// Id of the first security factor combination from PsnGetSecurityFactor, sent as _combinId
        /// in the confirm request; it stays empty until the factor reply arrives.
        /// </summary>
        public string FactorID = "";

        /// <summary>
        /// maxAmount of the PB021 row as received. btnSure_Click compares the new limit against it.
        /// </summary>
        public string sMaxValue = "";

        #region 交易ID请求 结果
        /// <summary>
        /// 交易ID请求
        /// </summary>
        SCreatConversation sconversation = new SCreatConversation();
        /// <summary>
        /// 交易ID响应
        /// </summary>
        RCreatConversation rconversation = new RCreatConversation();
        #endregion

        #region 交易识别ID请求 结果
        /// <summary>
        /// 交易识别请求
        /// </summary>
        SGetTokenId stoken = new SGetTokenId();
        /// <summary>
        /// 交易识别响应
        /// </summary>
        RGetTokenId rtoken = new RGetTokenId();
        #endregion

        #region 安全工具识别ID查询 请求 结果
        /// <summary>
        /// Request and response for the security factor query; the request has its conversation and
        /// service id set just before sending.
        /// </summary>
        IGetFactor iFactor = new IGetFactor();

        RGetFactor rFactor = new RGetFactor();
        #endregion

        #region 限额查询 请求 结果
        ILimit modijs = new ILimit();  //请求
        RLimit modire = new RLimit();  //相应
        #endregion

        #region 限额修改 请求 请求
        /// <summary>
        /// Setting request, filled only once a token arrives; its reply is parsed into limimi.
        /// </summary>
        ILimitModify limimo = new ILimitModify();
        RLimitMidify limimi = new RLimitMidify();
        #endregion

        #region 安全因子验证确认 请求 响应
        /// <summary>
        /// Confirm request sent from btnSure_Click; a reply without error leads on to the token
        /// request.
        /// </summary>
        ILimitConfirm iConfirm = new ILimitConfirm();
        RLimitConfirm rConfirm = new RLimitConfirm();
        #endregion

        /// <summary>
        /// One WebHttp per server action, each bound to its own endpoint and used here for one kind
        /// of request.
        /// </summary>
        WebHttp webH = new WebHttp(GetAppadress.str + "PsnSVRLimitQuery.do");

        WebHttp webq = new WebHttp(GetAppadress.str + "PSNCreatConversation.do");

        WebHttp webt = new WebHttp(GetAppadress.str + "PSNGetTokenId.do");

        WebHttp webp = new WebHttp(GetAppadress.str + "PsnSVRLimitSetting.do");

        WebHttp webg = new WebHttp(GetAppadress.str + "PsnGetSecurityFactor.do");

        WebHttp webc = new WebHttp(GetAppadress.str + "PsnSVRLimitConfirm.do");
        
        WebHttp webHs=new WebHttp();

        public ReadLimit()
        {
            InitializeComponent();
            // All six clients share OnError, OnReceive and OnConnectionTimeout, so the handlers
            // cannot tell from the sender which call finished; OnReceive looks at the reply text
            // instead.
            webH.OnError += new WebHttp.FireError(OnError);
            webH.OnReceive += new WebHttp.FireReceive(OnReceive);
            webH.OnConnectionTimeout += new WebHttp.ConnectionTimeout(OnConnectionTimeout);

            webp.OnError += new WebHttp.FireError(OnError);
            webp.OnReceive += new WebHttp.FireReceive(OnReceive);
            webp.OnConnectionTimeout += new WebHttp.ConnectionTimeout(OnConnectionTimeout);

            webq.OnError += new WebHttp.FireError(OnError);
            webq.OnReceive += new WebHttp.FireReceive(OnReceive);
            webq.OnConnectionTimeout += new WebHttp.ConnectionTimeout(OnConnectionTimeout);

            webt.OnError += new WebHttp.FireError(OnError);
            webt.OnReceive += new WebHttp.FireReceive(OnReceive);
            webt.OnConnectionTimeout += new WebHttp.ConnectionTimeout(OnConnectionTimeout);

            webg.OnError += new WebHttp.FireError(OnError);
            webg.OnReceive += new WebHttp.FireReceive(OnReceive);
            webg.OnConnectionTimeout += new WebHttp.ConnectionTimeout(OnConnectionTimeout);

            webc.OnError += new WebHttp.FireError(OnError);
            webc.OnReceive += new WebHttp.FireReceive(OnReceive);
            webc.OnConnectionTimeout += new WebHttp.ConnectionTimeout(OnConnectionTimeout);

            // The chain starts here, before the page is shown. The loading cover stays up until
            // the limit query or its factor request finishes or fails.
            GetConversationId();

        }
  
        private void LayoutRoot_Loaded(object sender, RoutedEventArgs e)
        {
   
        }


        /// <summary>
        /// Shows the cover and sends the conversation request; sconversation is sent as
        /// constructed, with nothing set here.
        /// </summary>
        private void GetConversationId()
        {

            SetLoadVisible(true);
            webq.DoHttpWebRequest(jsonAnalysis.Serialize(sconversation));
        }

        /// <summary>
        /// Called only after a successful confirm reply. It does not touch the cover, which is
        /// still shown from btnSure_Click.
        /// </summary>
        private void GetTokenID()
        {
            stoken.request[0].conversationId = conversationID;
            webt.DoHttpWebRequest(jsonAnalysis.Serialize(stoken));
        }

        /// <summary>
        /// Asks for the security factor combinations of service CB020 within the current
        /// conversation; the reply sets FactorID.
        /// </summary>
        private void GetSecurityFactor()
        {
            SetLoadVisible(true);
            iFactor.request[0].conversationId = conversationID;
            iFactor.request[0].@params.serviceId = "CB020";
            webg.DoHttpWebRequest(jsonAnalysis.Serialize(iFactor));
        }


        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
        }

        /// <summary>
        /// 访问错误
        /// </summary>
        /// <param name="ex"></param>
        private void OnError(Exception ex)
        {
            // A failure to reach the server only informs the user and hides the cover; the step
            // chain stops there and nothing is retried.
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
            // The body runs on the UI thread through the Dispatcher because it updates controls,
            // shows message boxes and navigates.
            Dispatcher.BeginInvoke(() =>
            {
                // Replies are routed by searching the raw text for the exact method name pair, so
                // the JSON spacing must match. The checks are separate ifs, and a reply that
                // matches none is ignored.
                if (str.IndexOf("\"method\":\"PSNCreatConversation\"") >= 0)
                {
                   
                    rconversation = jsonAnalysis.Deserialize<RCreatConversation>(str);
                    if (rconversation.response[0].error == null)
                    {
                        // The conversation id is kept for all later requests, and the limit query
                        // is sent at once while the cover is still shown.
                        conversationID = rconversation.response[0].result;
                        modijs.request[0].conversationId = conversationID;
                        webH.DoHttpWebRequest(jsonAnalysis.Serialize(modijs));
                    }
                    else
                    {
                        // Each branch handles errors the same way: it shows the message, sends the
                        // user to MainPage for a code listed in ManagementData.errorcode, and
                        // otherwise hides the cover.
                        MessageBox.Show(rconversation.response[0].error.message);
                        if (ManagementData.errorcode.Contains(rconversation.response[0].error.code))
                        {
                            NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.RelativeOrAbsolute));
                        }
                        else {
                            SetLoadVisible(false); 
                        }
                    }
                }

                if (str.IndexOf("\"method\":\"PSNGetTokenId\"") >= 0)
                {
                    rtoken = jsonAnalysis.Deserialize<RGetTokenId>(str);
                    if (rtoken.response[0].error == null)
                    {
                        // The token completes the chain. The setting request carries the
                        // conversation, the limit prefixed with PB021_, the token and the one-time
                        // password typed in dtkl.
                        tokenID = rtoken.response[0].result;
                        limimo.request[0].conversationId = conversationID;
                        // The limit is read from the text box again here rather than taken from
                        // sLimitValue. Example: text 5000 is sent as PB021_5000.
                        limimo.request[0].@params.psnLimit = "PB021_" + SetLimit.Text.Trim().ToString();
                        limimo.request[0].@params.token = tokenID;
                        limimo.request[0].@params.Otp = dtkl.Password.Trim().ToString();
                        webp.DoHttpWebRequest(jsonAnalysis.Serialize(limimo));
                    }
                    else
                    {
                        MessageBox.Show(rtoken.response[0].error.message);
                        if (ManagementData.errorcode.Contains(rtoken.response[0].error.code))
                        {
                            NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.RelativeOrAbsolute));
                        }
                        else
                        {
                            SetLoadVisible(false);
                        }
                    }
                }


                //获取客户当前信息
                if (str.IndexOf("\"method\":\"PsnSVRLimitQuery\"") >= 0)
                {                   
                    modire = jsonAnalysis.Deserialize<RLimit>(str);
                    if (modire.response[0].error == null)
                    {
                        // Throws if more than one row has serviceId "PB021"; if none does, no
                        // factor is requested and the loading cover is hidden.
                        RALTAVIO.Object.LimitModify.Result limitRow = modire.response[0].result.SingleOrDefault(t => t.serviceId == "PB021");
                        if (limitRow != null)
                        {
                            // The maximum is kept as the raw string for the later comparison,
                            // while the labels get formatted copies. ToString("N") follows the
                            // current culture, so under en-US 50000 shows as 50,000.00.
                            sMaxValue = limitRow.maxAmount;
                            drzd.Text = Double.Parse(limitRow.maxAmount).ToString("N");
                            drxe.Text = Double.Parse(limitRow.amount).ToString("N");
                            // Prefilling the box raises SetLimit_TextChanged, which trims the text
                            // if the amount has more than two decimals.
                            SetLimit.Text = limitRow.amount;

                            // The cover stays shown during the factor request and is hidden when
                            // the factor reply arrives.
                            GetSecurityFactor();

                        }
                        else
                        {
                            // Without a PB021 row no factor is requested and sMaxValue stays
                            // empty, so btnSure_Click rejects every new limit.
                            SetLoadVisible(false);
                        }
                    }
                    else
                    {
                        MessageBox.Show(modire.response[0].error.message);
                        if (ManagementData.errorcode.Contains(modire.response[0].error.code))
                        {
                            NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.RelativeOrAbsolute));
                        }
                        else
                        {
                            SetLoadVisible(false);
                        }
                    }
                }

                //提交后验证结果
                if (str.IndexOf("\"method\":\"PsnSVRLimitSetting\"") >= 0)
                {
                    // The cover is hidden before the error check, so it is down whichever way the
                    // setting ends.
                    limimi = jsonAnalysis.Deserialize<RLimitMidify>(str);
                    SetLoadVisible(false);
                    // Success goes straight to the result page. Example: a limit of 5000 opens
                    // /LiModiResult.xaml?ModifyResut=5000.
                    if (limimi.response[0].error == null)
                    {
                        //提交成功后进入结果页面
                            NavigationService.Navigate(new Uri("/LiModiResult.xaml?ModifyResut=" +sLimitValue, UriKind.RelativeOrAbsolute));
                    }
                    else
                    {
                        MessageBox.Show(limimi.response[0].error.message);
                        if (ManagementData.errorcode.Contains(limimi.response[0].error.code))
                        {
                            NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.RelativeOrAbsolute));
                        }
                        else
                        {
                            SetLoadVisible(false);
                        }
                    }
                }


                //安全因子组合ID
                if (str.IndexOf("\"method\":\"PsnGetSecurityFactor\"") >= 0)
                {
                    rFactor = jsonAnalysis.Deserialize<RGetFactor>(str);
                    SetLoadVisible(false);
                    if (rFactor.response[0].error == null)
                    {
                        // Only the first combination is used; its id is sent back as _combinId
                        // when the user confirms.
                        FactorID = rFactor.response[0].result._combinList[0].id;
                    }
                    else
                    {
                        MessageBox.Show(rFactor.response[0].error.message);
                        if (ManagementData.errorcode.Contains(rFactor.response[0].error.code))
                        {
                            NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.RelativeOrAbsolute));
                        }
                        else
                        {
                            // Unlike the other branches, an error code not in the list navigates
                            // back instead of keeping the page open.
                            NavigationService.GoBack();
                        }
                    }
                }


                //安全验证确认后返回
                if (str.IndexOf("\"method\":\"PsnSVRLimitConfirm\"") >= 0)
                {
                    rConfirm = jsonAnalysis.Deserialize<RLimitConfirm>(str);

                    if (rConfirm.response[0].error == null)
                    {
                        // A successful confirm leads on to the token request, and the setting
                        // request follows once the token arrives.
                        GetTokenID();
                    }
                    else
                    {
                        MessageBox.Show(rConfirm.response[0].error.message);
                        if (ManagementData.errorcode.Contains(rConfirm.response[0].error.code))
                        {
                            NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.RelativeOrAbsolute));
                        }
                        else
                        {
                            SetLoadVisible(false);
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
            // A timeout is handled like an error: message, cover hidden, and the chain stops.
            Dispatcher.BeginInvoke(() =>
            {
                MessageBox.Show("连接服务器超时");
                SetLoadVisible(false);
            });
        }

        /// <summary>
        /// Checks run in order: empty, zero, empty password, money format, then the maximum;
        /// the first failure focuses its field and stops.
        /// </summary>
        private void btnSure_Click(object sender, EventArgs e)
        {
            // The trimmed text is stored in the field so that the success branch can pass the same
            // value to the result page.
            sLimitValue = SetLimit.Text.Trim().ToString();
            string SDongValue = dtkl.Password.Trim().ToString();

            if (sLimitValue.Length == 0)
            {
                MessageBox.Show("请输入新的交易限额！");
                SetLimit.Focus();
                return;
            }

            // Any form of zero, such as "0" or "0.00", is caught here.
            if (Check.checkMoneyString(sLimitValue, "^0+(\\.0*)?$"))
            {
                MessageBox.Show("交易限额不能设置为零，请重新输入！");
                SetLimit.Focus();
                return;
            }

            if (SDongValue.Length == 0)
            {
                MessageBox.Show("请输入动态口令！");
                dtkl.Focus();
                return;
            }

            // The format check runs after the zero check, so a zero value gets the zero message
            // rather than the format one.
            if (Check.checkMoneyString(SetLimit.Text, Check.canInputZeroMoney) == false)
            {
                MessageBox.Show("您输入的金额格式不正确，请重新输入！");
                SetLimit.Focus();
                return;
            }

            // sMaxValue is empty until the query succeeds; until then no new limit passes.
            if (sMaxValue.Length == 0 || Double.Parse(sLimitValue) > Double.Parse(sMaxValue))
            {
                // Example: with maxAmount 50000.00, an input of 60000 parses to 60000 > 50000 and
                // is rejected. An input of 50000 passes because the comparison is strict.
                MessageBox.Show("新的交易限额不能超过系统最大值，请重新输入！");
                SetLimit.Focus();
                return;
            }

            // The confirm request reuses the conversation id and FactorID from the loading steps.
            // Its reply arrives in the PsnSVRLimitConfirm branch, which continues with GetTokenID.
            iConfirm.request[0].conversationId = conversationID;
            iConfirm.request[0].@params.psnLimit = "PB021_" + SetLimit.Text.Trim().ToString();
            iConfirm.request[0].@params._combinId = FactorID;
            // The cover goes up before sending and stays until the setting reply or an error hides
            // it.
            SetLoadVisible(true);
            webc.DoHttpWebRequest(jsonAnalysis.Serialize(iConfirm));
        }


        /// <summary>
        /// 设置加载页面是否可以
        /// </summary>
        /// <param name="b"></param>
        private void SetLoadVisible(bool b)
        {
            // Besides toggling the cover, this disables the first application bar button while the
            // cover shows and enables it again when the cover hides.
            if (b)
            {
                load.Visibility = Visibility.Visible;

                // The cast requires the application bar to define at least one button, with the
                // first one an ApplicationBarIconButton.
                ApplicationBarIconButton button = (ApplicationBarIconButton)ApplicationBar.Buttons[0];
                button.IsEnabled = false;
            }
            else
            {
                load.Visibility = Visibility.Collapsed;

                ApplicationBarIconButton button = (ApplicationBarIconButton)ApplicationBar.Buttons[0];
                button.IsEnabled = true;
            }
        }

        /// <summary>
        /// Keeps at most two digits after the first dot by dropping the last character whenever the
        /// fraction grows past two, then moves the caret to the end. Example: 12.345 has fraction
        /// 345 of length 3, so it becomes 12.34; that change fires this handler again, which finds
        /// two digits and stops.
        /// </summary>
        private void SetLimit_TextChanged(object sender, TextChangedEventArgs e)
        {
            string sValue = SetLimit.Text.Trim().ToString();
            if (sValue.IndexOf(".") >= 0)
            {
                if (sValue.Substring(sValue.IndexOf(".") + 1).Length > 2)
                {
                    // The removed character is always the last one, wherever the new digit was
                    // typed: inserting 5 after the dot in 12.34 gives 12.534, which becomes 12.53.
                    SetLimit.Text = sValue.Substring(0, sValue.Length - 1);
                    SetLimit.SelectionStart = SetLimit.Text.Length;
                }
            }
        }





    }
}
