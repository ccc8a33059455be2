// Stand-in for the Windows Phone platform (navigation, frame and pages): pages are made from the
// x:Class of their XAML, with a back stack, query strings, page State and the page events.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Shell;
using PhoneStandIn;

namespace System.Windows.Navigation
{
    /// <summary>
    /// In this stub the class carries no Uri, Content or NavigationMode, unlike the platform's
    /// class. An OnNavigatedTo override here therefore cannot tell a new navigation from a return
    /// through the back stack.
    /// </summary>
    public class NavigationEventArgs : EventArgs
    {
    }

    public delegate void NavigatedEventHandler(object sender, NavigationEventArgs e);

    /// <summary>
    /// In this stub the class carries no Exception, Uri or Handled, unlike the platform's class.
    /// After raising NavigationFailed, NavigateNow rethrows the error that came up while the page
    /// was being created.
    /// </summary>
    public class NavigationFailedEventArgs : EventArgs
    {
    }

    public delegate void NavigationFailedEventHandler(object sender, NavigationFailedEventArgs e);

    /// <summary>
    /// The query string of the URI a page was opened with, split on '&amp;' and the first '=',
    /// unescaped.
    /// </summary>
    public sealed class NavigationContext
    {
        internal NavigationContext(Uri uri)
        {
            QueryString = new Dictionary<string, string>();
            string text = uri.OriginalString;
            int mark = text.IndexOf('?');
            if (mark < 0)
            {
                return;
            }
            foreach (string pair in text.Substring(mark + 1).Split('&'))
            {
                if (pair.Length == 0)
                {
                    continue;
                }
                int eq = pair.IndexOf('=');
                string key = eq < 0 ? pair : pair.Substring(0, eq);
                string value = eq < 0 ? "" : pair.Substring(eq + 1);
                QueryString[Uri.UnescapeDataString(key)] = Uri.UnescapeDataString(value);
            }
        }

        public IDictionary<string, string> QueryString { get; private set; }
    }

    public sealed class NavigationService
    {
        private readonly Microsoft.Phone.Controls.PhoneApplicationFrame frame;

        internal NavigationService(Microsoft.Phone.Controls.PhoneApplicationFrame frame) { this.frame = frame; }

        public bool Navigate(Uri source) { return frame.Navigate(source); }

        public void GoBack() { frame.GoBack(); }

        public bool CanGoBack { get { return frame.CanGoBack; } }
    }

    /// <summary>
    /// A page on the back stack: its instance, or after a tombstone only its URI and saved State.
    /// </summary>
    public class JournalEntry
    {
        public Uri Source { get; internal set; }
        internal Microsoft.Phone.Controls.PhoneApplicationPage Page;
        internal IDictionary<string, object> SavedState;
    }
}

namespace System.Windows.Controls
{
    public class Frame : ContentControl { }
}

namespace Microsoft.Phone.Controls
{
    #region ==========页面
    public enum SupportedPageOrientation { Portrait, Landscape, PortraitOrLandscape }

    public enum PageOrientation { None, Portrait, Landscape, PortraitUp, LandscapeLeft, LandscapeRight }

    public class PhoneApplicationPage : Page
    {
        public IApplicationBar ApplicationBar { get; set; }
        public IDictionary<string, object> State { get; internal set; } = new Dictionary<string, object>();
        public NavigationService NavigationService { get; internal set; }
        public NavigationContext NavigationContext { get; internal set; }
        public SupportedPageOrientation SupportedOrientations { get; set; }
        public PageOrientation Orientation { get; set; }

        internal Uri Source;

        protected virtual void OnNavigatedTo(NavigationEventArgs e) { }

        protected virtual void OnNavigatedFrom(NavigationEventArgs e) { }

        protected virtual void OnBackKeyPress(CancelEventArgs e) { }

        internal void RaiseNavigatedTo(NavigationEventArgs e) { OnNavigatedTo(e); }

        internal void RaiseNavigatedFrom(NavigationEventArgs e) { OnNavigatedFrom(e); }

        internal void RaiseBackKeyPress(CancelEventArgs e) { OnBackKeyPress(e); }
    }
    #endregion

    #region ==========框架
    /// <summary>
    /// Navigates as the phone does: later, through the dispatcher. The old page hears
    /// OnNavigatedFrom, the new one OnNavigatedTo and then Loaded.
    /// </summary>
    public class PhoneApplicationFrame : Frame
    {
        private readonly List<JournalEntry> backStack = new List<JournalEntry>();
        internal int NavigationRequests;

        public event NavigatedEventHandler Navigated;
        public event NavigationFailedEventHandler NavigationFailed;

        /// <summary>
        /// Newest entry first.
        /// </summary>
        public IEnumerable<JournalEntry> BackStack
        {
            get { return Enumerable.Reverse(backStack).ToList(); }
        }

        public bool CanGoBack { get { return backStack.Count > 0; } }

        public Uri CurrentSource { get; private set; }

        public JournalEntry RemoveBackEntry()
        {
            if (backStack.Count == 0)
            {
                return null;
            }
            JournalEntry entry = backStack[backStack.Count - 1];
            backStack.RemoveAt(backStack.Count - 1);
            return entry;
        }

        public bool Navigate(Uri source)
        {
            NavigationRequests++;
            Dispatcher.BeginInvoke(() => NavigateNow(source));
            return true;
        }

        public void GoBack()
        {
            if (!CanGoBack)
            {
                throw new InvalidOperationException("No entry in the back stack to navigate to.");
            }
            NavigationRequests++;
            Dispatcher.BeginInvoke(GoBackNow);
        }

        private void NavigateNow(Uri source)
        {
            PhoneApplicationPage page;
            try
            {
                page = CreatePage(source, null);
            }
            catch (Exception)
            {
                NavigationFailed?.Invoke(this, new NavigationFailedEventArgs());
                throw;
            }
            PhoneApplicationPage old = Content as PhoneApplicationPage;
            if (old != null)
            {
                old.RaiseNavigatedFrom(new NavigationEventArgs());
                backStack.Add(new JournalEntry { Source = CurrentSource, Page = old });
            }
            Show(page, source);
        }

        private void GoBackNow()
        {
            JournalEntry entry = RemoveBackEntry();
            if (entry == null)
            {
                return;
            }
            PhoneApplicationPage page = entry.Page ?? CreatePage(entry.Source, entry.SavedState);
            PhoneApplicationPage old = Content as PhoneApplicationPage;
            if (old != null)
            {
                old.RaiseNavigatedFrom(new NavigationEventArgs());
            }
            Show(page, entry.Source);
        }

        internal PhoneApplicationPage CreatePage(Uri source, IDictionary<string, object> state)
        {
            string path = source.OriginalString;
            int mark = path.IndexOf('?');
            Type type = XamlLoader.ClassOf(mark < 0 ? path : path.Substring(0, mark));
            PhoneApplicationPage page = (PhoneApplicationPage)Activator.CreateInstance(type);
            page.Source = source;
            page.NavigationService = new NavigationService(this);
            page.NavigationContext = new NavigationContext(source);
            if (state != null)
            {
                page.State = state;
            }
            return page;
        }

        internal void Show(PhoneApplicationPage page, Uri source)
        {
            Content = page;
            CurrentSource = source;
            NavigationEventArgs args = new NavigationEventArgs();
            Navigated?.Invoke(this, args);
            page.RaiseNavigatedTo(args);
            Dispatcher.BeginInvoke(() =>
            {
                if (Content == page)
                {
                    page.RaiseLoaded();
                }
            });
        }

        /// <summary>
        /// After a tombstone every page below the current one is rebuilt from its URI and State
        /// when it is returned to.
        /// </summary>
        internal void Tombstone(Func<IDictionary<string, object>, IDictionary<string, object>> roundTrip)
        {
            foreach (JournalEntry entry in backStack)
            {
                entry.SavedState = roundTrip(entry.Page != null ? entry.Page.State : entry.SavedState);
                entry.Page = null;
            }
        }
    }

    public class TransitionFrame : PhoneApplicationFrame { }
    #endregion

    #region ==========工具包控件
    public class Panorama : ItemsControl
    {
    }

    public class PanoramaItem : ContentControl
    {
        public object Header { get; set; }
    }

    /// <summary>
    /// Always holds a selection while it has items (the first when items arrive) and raises
    /// SelectionChanged whenever the selected item changes.
    /// </summary>
    public class ListPicker : ItemsControl
    {
        private int selectedIndex = -1;
        private object selected;

        public DataTemplate FullModeItemTemplate { get; set; }
        public event SelectionChangedEventHandler SelectionChanged;

        public int SelectedIndex
        {
            get { return selectedIndex; }
            set { Select(value); }
        }

        public object SelectedItem
        {
            get { return selectedIndex >= 0 && selectedIndex < Items.Count ? Items[selectedIndex] : null; }
            set { Select(Items.IndexOf(value)); }
        }

        internal override void OnItemsChanged()
        {
            base.OnItemsChanged();
            Select(Items.Count == 0 ? -1 : (selectedIndex < 0 || selectedIndex >= Items.Count ? 0 : selectedIndex));
        }

        private void Select(int index)
        {
            selectedIndex = index;
            object now = SelectedItem;
            if (!Equals(selected, now))
            {
                selected = now;
                SelectionChanged?.Invoke(this, new SelectionChangedEventArgs());
            }
        }
    }

    public class DatePicker : Control
    {
        public DateTime? Value { get; set; }
    }
    #endregion
}
