/*
 * A user control that loads its XAML layout only once. InitializeComponent sets _contentLoaded
 * before loading, so later calls do nothing, then looks up LayoutRoot by name.
 */
namespace RALTAVIO.View
{
    using System;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.IO.IsolatedStorage;
    using System.Net.NetworkInformation;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Ink;
    using System.Windows.Media.Animation;

    public class Loading : UserControl
    {
        internal Grid LayoutRoot;
        private bool _contentLoaded;

        public Loading()
        {
            this.InitializeComponent();
        }

        [DebuggerNonUserCode]
        public void InitializeComponent()
        {
            if (!this._contentLoaded)
            {
                this._contentLoaded = true;
                Application.LoadComponent(this, new Uri("/RALTAVIO;component/View/Loading.xaml", UriKind.Relative));
                this.LayoutRoot = (Grid)base.FindName("LayoutRoot");
            }
        }
    }
}
