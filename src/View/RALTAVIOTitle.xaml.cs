/*
 * User control whose code-behind only loads its XAML layout and adds no logic.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using RALTAVIO.Controller;

namespace RALTAVIO.View
{
    public partial class RALTAVIOTitle : UserControl
    {
        public RALTAVIOTitle()
        {
            InitializeComponent();
        }
    }
}
