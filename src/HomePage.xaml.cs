/*
 * Shows the signed-in home page: three lists of ListItem entries bound to menu sections, a version
 * label, and a back key that logs out. On confirmation, Logout sends the serialized logout request
 * through webH and navigates to MainPage at once. OnReceive ignores the reply, so only errors and
 * timeouts appear, as message boxes marshalled through the Dispatcher. Loaded clears the back
 * stack so no earlier page can be reached.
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

namespace RALTAVIO
{
    public partial class HomePage : PhoneApplicationPage
    {
        #region ==========变量
        /// <summary>
        /// 退出登录json数据
        /// </summary>
        Object.Logout.ILogout logoutjs = new Object.Logout.ILogout();
        Object.Logout.RLogout logoutrc = new Object.Logout.RLogout();
        /// <summary>
        /// 退出登录http协议
        /// </summary>
        WebHttp webH = new WebHttp(GetAppadress.str + "Logout.do");
        /// <summary>
        /// 账户管理
        /// </summary>
        public List<ListItem> Account = new List<ListItem>{ 
            new ListItem{URLPage="/AccountPage.xaml",ImgPath="/RALTAVIO;component/sucai/4.PNG",Caption="账户详情"},
            new ListItem{URLPage="/TradePage.xaml",ImgPath="/RALTAVIO;component/sucai/5.PNG",Caption="交易明细"}
        };
        /// <summary>
        /// 账户转账
        /// </summary>
        public List<ListItem> Trade = new List<ListItem>{
        
            new ListItem{URLPage="/AssociationAccount.xaml",ImgPath="/RALTAVIO;component/sucai/7.PNG",Caption="关联账户转账"},
        };
        /// <summary>
        /// 个人设置
        /// </summary>
        public List<ListItem> Personal = new List<ListItem>{ 
            new ListItem{URLPage="/LimitSetup.xaml",ImgPath="/RALTAVIO;component/sucai/6.PNG",Caption="交易限额设置"}
        };
        WebHttp webHs = new WebHttp();
        #endregion
        /// <summary>
        /// 个人首页
        /// </summary>
        public HomePage()
        {
            InitializeComponent();
            // The handlers are attached once, in the constructor, and serve every logout request
            // sent through webH.
            webH.OnError += new WebHttp.FireError(OnError);
            webH.OnReceive += new WebHttp.FireReceive(OnReceive);
            webH.OnConnectionTimeout += new WebHttp.ConnectionTimeout(OnConnectionTimeout);
            // The label shows the version read from ipsetting.json.
            version.Text = "移动银行 V" + GetAppadress.sVersion;
        }
        #region==========页面加载
        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Removes every earlier page, so pressing back here only reaches OnBackKeyPress.
            App.ClearStack();
            zhgl.DataContext = Account;
            zhhk.DataContext = Trade;
            grsz.DataContext = Personal;
        }
        #endregion

        #region======错误|超时
        private void OnError(Exception ex)
        {
            // BeginInvoke runs the message box and hides the loading indicator on the UI thread,
            // whichever thread raised the error.
            Dispatcher.BeginInvoke(() =>
            {
                MessageBox.Show("服务器无法访问");
                SetLoadVisible(false);
            });
        }
        /// <summary>
        /// Replies are ignored; Logout navigates without waiting for one.
        /// </summary>
        private void OnReceive(string str)
        { }
        private void OnConnectionTimeout()
        {
            Dispatcher.BeginInvoke(() =>
            {
                MessageBox.Show("连接服务器超时");
                SetLoadVisible(false);
            });
        }
        #endregion

        #region======退出登录
        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            MessageBoxResult result = MessageBox.Show("您确定要退出移动银行？", "", MessageBoxButton.OKCancel);
            if (result != MessageBoxResult.OK)  // 用户选定取消, 取消事件, 不退出  
            {
                // Both branches cancel the default back action, so the back key never leaves the
                // page by itself; the page is left only through Logout's navigation.
                e.Cancel = true;
            }
            else  // 用户选定OK, 退出登录  
            {
                e.Cancel = true;
                Logout();
            }
        }
        /// <summary>
        /// 退出登录发送请求
        /// </summary>
        private void Logout()
        {
            // The URL was fixed when webH was built, so a later change to GetAppadress.str does
            // not affect this request.
            webH.DoHttpWebRequest(jsonAnalysis.Serialize(logoutjs));
            // Navigates right after sending, without waiting for the server's answer.
            NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
        }
        #endregion
        #region====菊花
        /// <summary>
        /// 菊花
        /// </summary>
        /// <param name="b">是否显示</param>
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
        #endregion

        #region  页面跳转
        /// <summary>
        /// 页面跳转
        /// </summary>
        public class ListItem { public string URLPage { get; set; } public string ImgPath { get; set; } public string Caption { get; set; } };
        #endregion
    }
}
