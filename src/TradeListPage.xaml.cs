/*
 * Shows one account's transaction details a page at a time. The constructor opens a conversation
 * at once; its reply points the single WebHttp client at the transfer-detail endpoint and stores
 * the conversation id in the shared ManagementData.Queryjyxq request, which later page requests
 * reuse with only currentIndex changed. Each detail reply binds the list, computes the last page
 * index into Number and scrolls back to the top, while the Back and Next application-bar buttons
 * step CurrentNumber and keep their enabled states within 0 to Number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace RALTAVIO
{
    public partial class TradeListPage : PhoneApplicationPage
    {
        /// <summary>
        /// Latest detail reply; its result.List is bound to jyxq and its recordNumber gives the
        /// page count.
        /// </summary>
        RALTAVIO.Object.AllChinaBankAccount.RTransferDetail details = new RALTAVIO.Object.AllChinaBankAccount.RTransferDetail();
        //总页数
        private int Number;
        //当前页数
        private int CurrentNumber;
        /// <summary>
        /// Starts at the create-conversation endpoint; OnReceive switches mUrl to the
        /// transfer-detail endpoint, so later requests from Back_Click and Next_Click go there.
        /// </summary>
        RALTAVIO.Controller.WebHttp webH = new RALTAVIO.Controller.WebHttp(RALTAVIO.Controller.GetAppadress.str + "PSNCreatConversation.do");
        public TradeListPage()
        {
            InitializeComponent();
            webH.OnError += new RALTAVIO.Controller.WebHttp.FireError(OnError);
            webH.OnReceive += OnReceive;
            webH.OnConnectionTimeout += new RALTAVIO.Controller.WebHttp.ConnectionTimeout(OnConnectionTimeout);

            // The request goes out during construction, before the page has loaded, with the
            // overlay shown until a reply, error or timeout arrives.
            RALTAVIO.Object.AllChinaBankAccount.SCreatConversation conv = new RALTAVIO.Object.AllChinaBankAccount.SCreatConversation();
            SetLoadVisible(true);
            webH.DoHttpWebRequest(RALTAVIO.Controller.jsonAnalysis.Serialize(conv));
        }
        /// <summary>
        /// Resets the shared request's offset so the first detail request starts at record 0, and
        /// shows the account number and nickname passed in the query string when present.
        /// </summary>
        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            //将初始值赋为0
            RALTAVIO.Controller.ManagementData.Queryjyxq.request[0].@params.currentIndex = 0;
            if (NavigationContext.QueryString.Keys.Contains("accountNumber"))
            {
                zh.Text = NavigationContext.QueryString["accountNumber"].ToString();
            }
            if (NavigationContext.QueryString.Keys.Contains("nickName"))
            {
                nick.Text = NavigationContext.QueryString["nickName"].ToString();
            }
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
                // Replies are told apart by the method name in the raw JSON, since both calls use
                // the same client and handler.
                if (str.IndexOf("\"method\":\"PSNCreatConversation\"") >= 0)
                {
                    RALTAVIO.Object.AllChinaBankAccount.RCreatConversation rc = RALTAVIO.Controller.jsonAnalysis.Deserialize<RALTAVIO.Object.AllChinaBankAccount.RCreatConversation>(str);
                    if (rc.response[0].error == null)
                    {
                        // Changing mUrl before sending means this and every later request from
                        // webH goes to the detail endpoint.
                        webH.mUrl = RALTAVIO.Controller.GetAppadress.str + "PsnAccountQueryTransferDetail.do";
                        RALTAVIO.Controller.ManagementData.Queryjyxq.request[0].conversationId = rc.response[0].result;
                        webH.DoHttpWebRequest(RALTAVIO.Controller.jsonAnalysis.Serialize(RALTAVIO.Controller.ManagementData.Queryjyxq));
                    }
                    else
                    {
                        // On failure the overlay is hidden and the message shown; a code in
                        // ManagementData.errorcode sends the user to MainPage, any other code
                        // returns to the previous page if there is one.
                        SetLoadVisible(false);
                        MessageBox.Show(rc.response[0].error.message);
                        if (RALTAVIO.Controller.ManagementData.errorcode.Contains(rc.response[0].error.code))
                        {
                            NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
                        }
                        else
                        {
                            if (NavigationService.CanGoBack)
                            {
                                NavigationService.GoBack();
                            }
                        }
                    }
                }
                if (str.IndexOf("\"method\":\"PsnAccountQueryTransferDetail\"") >= 0)
                {
                    SetLoadVisible(false);
                    details = RALTAVIO.Controller.jsonAnalysis.Deserialize<RALTAVIO.Object.AllChinaBankAccount.RTransferDetail>(str);
                    if (details.response[0].error == null)
                    {
                        // An empty list shows a notice and then goes back, since there is nothing
                        // to page through.
                        if (details.response[0].result.List.Count == 0)
                        {
                            MessageBoxResult result = MessageBox.Show("无交易记录");
                            if (result == MessageBoxResult.OK)
                            {
                                if(NavigationService.CanGoBack)
                                {
                                    NavigationService.GoBack();
                                }
                            }
                            
                        }
                        else
                        {
                            jyxq.DataContext = details.response[0].result.List;
                            // Number becomes the zero-based index of the last page. With pageSize
                            // 10: 25 records give 25 / 10 = 2, pages 0 to 2; 20 records give 2,
                            // and the exact-multiple check below lowers it to 1, pages 0 and 1; 5
                            // records give 0, a single page. int.Parse throws FormatException if
                            // recordNumber is not a number.
                            Number = int.Parse(details.response[0].result.recordNumber) / RALTAVIO.Controller.ManagementData.Queryjyxq.request[0].@params.pageSize;
                            if (Number >= 1)
                            {
                                // Integer division followed by multiplication gives back
                                // recordNumber only when it divides evenly, which is when the last
                                // page would otherwise be empty.
                                if (int.Parse(details.response[0].result.recordNumber) / RALTAVIO.Controller.ManagementData.Queryjyxq.request[0].@params.pageSize * RALTAVIO.Controller.ManagementData.Queryjyxq.request[0].@params.pageSize == int.Parse(details.response[0].result.recordNumber))
                                {
                                    Number--;
                                }
                            }
                            // Button states are set from Number only on the first page; on later
                            // pages Back_Click and Next_Click keep them in step.
                            if (RALTAVIO.Controller.ManagementData.Queryjyxq.request[0].@params.currentIndex == 0)
                            {
                                btnStatus();
                            }
                            // Each new page is shown from its first item rather than the previous
                            // page's scroll position.
                            MoveListToFirst();
                        }
                    }
                    else
                    {
                        SetLoadVisible(false);
                        MessageBox.Show(details.response[0].error.message);
                        if (RALTAVIO.Controller.ManagementData.errorcode.Contains(details.response[0].error.code))
                        {
                            NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
                        }
                        else
                        {
                            if (NavigationService.CanGoBack)
                            {
                                NavigationService.GoBack();
                            }
                        }
                    }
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

        #region 前进后退功能
        /// <summary>
        /// 按钮的状态
        /// </summary>
        public void btnStatus()
        {
            if (Number < 1)
            {
                (ApplicationBar.Buttons[1] as ApplicationBarIconButton).IsEnabled = false;
            }
            else
            {
                (ApplicationBar.Buttons[1] as ApplicationBarIconButton).IsEnabled = true;
            }
        }

        /// <summary>
        /// Steps back one page and recomputes the record offset; Back is disabled on reaching page
        /// 0, and Next is enabled again whenever more than one page exists.
        /// </summary>
        private void Back_Click(object sender, EventArgs e)
        {
            CurrentNumber--;
            // currentIndex is a record offset, so page n starts at n * pageSize.
            RALTAVIO.Controller.ManagementData.Queryjyxq.request[0].@params.currentIndex = CurrentNumber * RALTAVIO.Controller.ManagementData.Queryjyxq.request[0].@params.pageSize;

            if (CurrentNumber == 0)
            {
                (ApplicationBar.Buttons[0] as ApplicationBarIconButton).IsEnabled = false;
            }
            if (Number >= 1)
            {
                (ApplicationBar.Buttons[1] as ApplicationBarIconButton).IsEnabled = true;
            }
            // The overlay is shown after the request is issued; the detail reply hides it.
            webH.DoHttpWebRequest(RALTAVIO.Controller.jsonAnalysis.Serialize(RALTAVIO.Controller.ManagementData.Queryjyxq));
            SetLoadVisible(true);
        }

        /// <summary>
        /// Steps forward one page; Next is disabled on reaching the last page, Number, and Back is
        /// enabled because the user is no longer on page 0.
        /// </summary>
        private void Next_Click(object sender, EventArgs e)
        {
            CurrentNumber++;
            // With pageSize 10, moving to page 2 sends currentIndex 20.
            RALTAVIO.Controller.ManagementData.Queryjyxq.request[0].@params.currentIndex = CurrentNumber * RALTAVIO.Controller.ManagementData.Queryjyxq.request[0].@params.pageSize;
            if (CurrentNumber == Number)
            {
                (ApplicationBar.Buttons[1] as ApplicationBarIconButton).IsEnabled = false;
            }

            (ApplicationBar.Buttons[0] as ApplicationBarIconButton).IsEnabled = true;
            webH.DoHttpWebRequest(RALTAVIO.Controller.jsonAnalysis.Serialize(RALTAVIO.Controller.ManagementData.Queryjyxq));
            SetLoadVisible(true);
        }


        /// <summary>
        /// Shows or collapses the load overlay that covers the page while a request is pending.
        /// </summary>
        void SetLoadVisible(bool b)
        {
            if (b == true)
            {
                load.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                load.Visibility = System.Windows.Visibility.Collapsed;
            }
        }
        #endregion


        #region--ListBox每次都显示集合第一项
        /// <summary>
        /// ListBox每次都显示集合第一项
        /// </summary>
        public void MoveListToFirst()
        {
            // The ListBox's own ScrollViewer is found in its visual tree and reset to offset 0; if
            // none is found an InvalidOperationException is thrown.
            var svr = FindChildOfType<ScrollViewer>(jyxq);
            if (svr == null)
                throw new InvalidOperationException("erro");
            svr.ScrollToVerticalOffset(0);
        }


        /// <summary>
        /// 获取List.scoll
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="root"></param>
        /// <returns></returns>
        private static T FindChildOfType<T>(DependencyObject root) where T : class
        {
            var queue = new System.Collections.Generic.Queue<DependencyObject>();
            queue.Enqueue(root);
            while (queue.Count > 0)
            {
                DependencyObject current = queue.Dequeue();
                for (int i = System.Windows.Media.VisualTreeHelper.GetChildrenCount(current) - 1; 0 <= i; i--)
                {
                    var child = System.Windows.Media.VisualTreeHelper.GetChild(current, i);
                    var typedChild = child as T;
                    if (typedChild != null)
                    {
                        return typedChild;
                    }
                    queue.Enqueue(child);
                }
            }
            return null;
        }
        #endregion
    }
}
