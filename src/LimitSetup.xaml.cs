/*
 * Builds a fixed one-entry menu whose ListItem pairs a page path with a caption, and binds that
 * list to listType each time the page loads.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using RALTAVIO.Controller;
using RALTAVIO.Object.AllChinaBankAccount;
using Microsoft.Phone.Shell;
using RALTAVIO.View;
namespace RALTAVIO
{
    public partial class LimitSetup : PhoneApplicationPage
    {
      
        public LimitSetup()
        {
            InitializeComponent();
        }

        
        /// <summary>
        /// Filled by a field initializer, so it exists before the constructor runs, and every
        /// Loaded binds the same instance.
        /// </summary>
        public List<ListItem> Account = new List<ListItem>()
        {           
            new ListItem() {URLPage="/ReadLimit.xaml",Caption="关联账户转账限额"},
        };

        public class ListItem
        {
            public string URLPage { get; set; }
            public string Caption { get; set; }

        }
        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            listType.DataContext = Account;
        }
    }
}
