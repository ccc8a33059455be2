/*
 * Shows the new limit passed by ReadLimit and keeps the back key from returning to the form.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;

namespace RALTAVIO
{
    public partial class LiModiResult : PhoneApplicationPage
    {
        public LiModiResult()
        {
            InitializeComponent();
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            if (this.NavigationContext.QueryString.Keys.Contains("ModifyResut"))
            {
                // The value is parsed and formatted with the current culture, then 元 is appended.
                // Under en-US, ModifyResut=5000 shows as 5,000.00元.
                textResult.Text = Double.Parse(NavigationContext.QueryString["ModifyResut"].ToString()).ToString("N")+"元";
            }
            base.OnNavigatedTo(e);
        }

        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            base.OnBackKeyPress(e);
            // Cancelling the back press and navigating to HomePage replaces the usual return to
            // ReadLimit.
            e.Cancel = true;
            NavigationService.Navigate(new Uri("/HomePage.xaml", UriKind.RelativeOrAbsolute));
        }
    }
}
