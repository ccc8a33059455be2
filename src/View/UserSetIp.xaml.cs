/*
 * Lets the user edit the server address and the version-check address. The button stores both
 * texts in GetAppadress and raises SureClick when they pass a format check.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace RALTAVIO.View
{
    public partial class UserSetIp : UserControl
    {
        public event EventHandler SureClick;
        public UserSetIp()
        {
            InitializeComponent();
        }

        private void SureBtn_Click(object sender, RoutedEventArgs e)
        {
            // Both values are stored before the check, so a rejected text still stays in
            // GetAppadress.
            Controller.GetAppadress.sVersionIP = versionUrl.Text;
            Controller.GetAppadress.str = biiUrl.Text;
            if (biiUrl.Text.IndexOf("http://") < 0 || (versionUrl.Text.IndexOf("https://") < 0) && versionUrl.Text.IndexOf("http://") < 0)
            {
                MessageBox.Show("Url格式不正确");
                return;
            }
            if (SureClick != null)
            {
                // Raised with a null sender and null arguments.
                SureClick(null, null);
            }

        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            biiUrl.Text = Controller.GetAppadress.str;
            versionUrl.Text = Controller.GetAppadress.sVersionIP;
        }
    }
}
