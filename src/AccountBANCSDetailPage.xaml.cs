/*
 * Shows the details of one account entry, picked by cdNumber from the detail result already held
 * in ManagementData.Detail. Query parameters fill the account number and nickname labels. The page
 * State keeps ManagementData.Detail across navigation, so the lookup still has data when the page
 * is restored.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using RALTAVIO.Object.AllChinaBankAccount;
using RALTAVIO.Controller;

namespace RALTAVIO
{
    public partial class AccountBANCSDetailPage : PhoneApplicationPage
    {
        public AccountBANCSDetailPage()
        {
            InitializeComponent();
          
        }

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            string cdNumber = "";
            // A missing query key leaves the default in place: cdNumber stays as initialized, and
            // the labels are left unchanged.
            if (this.NavigationContext.QueryString.Keys.Contains("cdNumber"))
            {
                cdNumber = this.NavigationContext.QueryString["cdNumber"].ToString();
            }
            if (this.NavigationContext.QueryString.Keys.Contains("accountNumber"))
            {
                zh.Text = this.NavigationContext.QueryString["accountNumber"].ToString();
            }
            if (this.NavigationContext.QueryString.Keys.Contains("nickName"))
            {
                zhnick.Text = this.NavigationContext.QueryString["nickName"].ToString();
            }
            // The account-level status is copied onto the matching list entry before binding, so
            // the bound entry shows it.
            ManagementData.Detail.response[0].result.accountDetaiList.SingleOrDefault(t => t.cdNumber == cdNumber).accountStatus = ManagementData.Detail.response[0].result.accountStatus;
            zhxq.DataContext = ManagementData.Detail.response[0].result.accountDetaiList.Where(t => t.cdNumber == cdNumber);
        }

        /// <summary>
        /// OnNavigatedTo runs before Loaded, so a Detail restored here is in place when the Loaded
        /// handler reads it.
        /// </summary>
        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            if (this.State.ContainsKey("Detail"))
            {
                ManagementData.Detail = this.State["Detail"] as RAccountDetail;
            }
        }

        protected override void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs e)
        {
            this.State["Detail"] = ManagementData.Detail;
        }
    }
}
