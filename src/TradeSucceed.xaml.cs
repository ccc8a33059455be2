/*
 * Shows the outcome of a transfer. When the navigation query has a "str" value,
 * PhoneApplicationPage_Loaded parses it as an RLinkTransferSubmit and binds the first response's
 * result as DataContext, so the page shows the display properties of RLResult. Both the back key
 * and the confirm button open ManagementData.homepageUrl.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using RALTAVIO.Object.AllChinaBankAccount;
using System.ComponentModel;

namespace RALTAVIO
{
    public partial class TradeSucceed : PhoneApplicationPage
    {
        public TradeSucceed()
        {
            InitializeComponent();
        }

        protected override void OnBackKeyPress(CancelEventArgs e)
        {
            // The back navigation is cancelled; the home page opens instead.
            e.Cancel = true;
            NavigationService.Navigate(new Uri(RALTAVIO.Controller.ManagementData.homepageUrl, UriKind.Relative)); 
        }

        /// <summary>
        /// 进入页面设定数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            //获取页面传值
            if (NavigationContext.QueryString.Keys.Contains("str"))
            {
                String strjson = NavigationContext.QueryString["str"].ToString();
                // response[0] must exist in the parsed reply; without a "str" key, nothing is
                // bound.
                RLinkTransferSubmit tsubmit = RALTAVIO.Controller.jsonAnalysis.Deserialize<RLinkTransferSubmit>(strjson);

                {
                    this.DataContext = tsubmit.response[0].result;
                }
                
            }
            
        }

        /// <summary>
        /// 返回交易主页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSure_Click(object sender, EventArgs e)
        {

            // Opens the same page as the back key, as a new forward navigation.
            NavigationService.Navigate(new Uri(RALTAVIO.Controller.ManagementData.homepageUrl, UriKind.Relative)); 
        }
    }
}
