// Stand-in for the Windows Phone platform (Silverlight System.Windows): plain element objects with no
// drawing or layout, only the members that the app and its XAML use.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Resources;
using System.Windows.Threading;
using PhoneStandIn;

namespace System.Windows
{
    #region ==========元素
    /// <summary>
    /// Base of every element; all share the one dispatcher of the app.
    /// </summary>
    public class DependencyObject
    {
        private readonly Dispatcher dispatcher = Dispatcher.Current;

        public Dispatcher Dispatcher { get { return dispatcher; } }
    }

    public enum Visibility { Visible, Collapsed }

    public class UIElement : DependencyObject
    {
        public Visibility Visibility { get; set; }
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class RoutedEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Element with a name, resources, an inherited DataContext and the Loaded event.
    /// </summary>
    public class FrameworkElement : UIElement
    {
        private object dataContext;
        private bool dataContextSet;
        internal Dictionary<string, object> NameScope;
        internal List<BindingExpression> Bindings = new List<BindingExpression>();

        public string Name { get; set; }
        public object Tag { get; set; }
        public double Height { get; set; }
        public DependencyObject Parent { get; internal set; }
        public ResourceDictionary Resources { get; set; } = new ResourceDictionary();
        public event RoutedEventHandler Loaded;

        /// <summary>
        /// Inherited from the parent unless set here; setting a new value refreshes the bindings below.
        /// </summary>
        public object DataContext
        {
            get
            {
                if (dataContextSet)
                {
                    return dataContext;
                }
                FrameworkElement parent = Parent as FrameworkElement;
                return parent == null ? null : parent.DataContext;
            }
            set
            {
                if (dataContextSet && Equals(dataContext, value))
                {
                    return;
                }
                dataContext = value;
                dataContextSet = true;
                XamlLoader.RefreshBindings(this);
            }
        }

        internal bool HasOwnDataContext { get { return dataContextSet; } }

        /// <summary>
        /// Looks the name up in the name scope of the XAML file this element belongs to.
        /// </summary>
        public object FindName(string name)
        {
            for (DependencyObject e = this; e != null; e = (e as FrameworkElement)?.Parent)
            {
                FrameworkElement fe = e as FrameworkElement;
                if (fe != null && fe.NameScope != null)
                {
                    object found;
                    return fe.NameScope.TryGetValue(name, out found) ? found : null;
                }
            }
            return null;
        }

        internal virtual IEnumerable<FrameworkElement> LogicalChildren
        {
            get { yield break; }
        }

        internal void RaiseLoaded()
        {
            Loaded?.Invoke(this, new RoutedEventArgs());
            foreach (FrameworkElement child in new List<FrameworkElement>(LogicalChildren))
            {
                child.RaiseLoaded();
            }
        }
    }
    #endregion

    #region ==========资源
    public class ResourceDictionary : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get
            {
                object value;
                return TryGetValue(key, out value) ? value : null;
            }
            set { base[key] = value; }
        }
    }

    public class FrameworkTemplate : DependencyObject
    {
    }

    /// <summary>
    /// Keeps its XAML and makes a new element tree each time, with handlers on the page that
    /// defined it.
    /// </summary>
    public class DataTemplate : FrameworkTemplate
    {
        internal System.Xml.Linq.XElement Content;
        internal object Component;
        internal FrameworkElement ResourceOwner;

        public DependencyObject LoadContent()
        {
            return Content == null ? null : (DependencyObject)XamlLoader.Create(Content, Component, ResourceOwner, null);
        }
    }
    #endregion

    #region ==========应用程序
    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception ex, bool handled)
        {
            ExceptionObject = ex;
            Handled = handled;
        }
        public Exception ExceptionObject { get; set; }
        public bool Handled { get; set; }
    }

    public class Settings
    {
        public bool EnableFrameRateCounter { get; set; }
    }

    public class SilverlightHost
    {
        public Settings Settings { get; } = new Settings();
    }

    /// <summary>
    /// The app object: resources, lifetime objects, the root visual and the resource loader.
    /// </summary>
    public class Application
    {
        public Application()
        {
            Current = this;
        }

        public static Application Current { get; private set; }
        public ResourceDictionary Resources { get; set; } = new ResourceDictionary();
        public System.Collections.IList ApplicationLifetimeObjects { get; } = new List<object>();
        public UIElement RootVisual { get; set; }
        public SilverlightHost Host { get; } = new SilverlightHost();
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        /// <summary>
        /// Returns true when a handler marked the exception handled.
        /// </summary>
        internal bool RaiseUnhandledException(Exception ex)
        {
            ApplicationUnhandledExceptionEventArgs e = new ApplicationUnhandledExceptionEventArgs(ex, false);
            UnhandledException?.Invoke(this, e);
            return e.Handled;
        }

        public static void LoadComponent(object component, Uri resourceLocator)
        {
            XamlLoader.LoadComponent(component, resourceLocator);
        }

        /// <summary>
        /// Resolves "/Assembly;component/path" or "/path" to the embedded resource of that path.
        /// </summary>
        public static StreamResourceInfo GetResourceStream(Uri uriResource)
        {
            Stream stream = XamlLoader.OpenResource(uriResource.OriginalString);
            return stream == null ? null : new StreamResourceInfo(stream);
        }
    }
    #endregion

    #region ==========消息框
    public enum MessageBoxButton { OK, OKCancel }

    public enum MessageBoxResult { None, OK, Cancel, Yes, No }

    /// <summary>
    /// Asks the host, which shows the text and returns the user's answer.
    /// </summary>
    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText)
        {
            return Show(messageBoxText, "", MessageBoxButton.OK);
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            if (button == MessageBoxButton.OK)
            {
                PhoneHost.Current.ShowMessage(messageBoxText, caption, null);
                return MessageBoxResult.OK;
            }
            string answer = PhoneHost.Current.ShowMessage(messageBoxText, caption, new[] { "ok", "cancel" });
            return string.Equals(answer, "ok", StringComparison.OrdinalIgnoreCase) ? MessageBoxResult.OK : MessageBoxResult.Cancel;
        }
    }
    #endregion
}

namespace System.Windows.Resources
{
    public class StreamResourceInfo
    {
        public StreamResourceInfo(System.IO.Stream stream)
        {
            Stream = stream;
        }
        public System.IO.Stream Stream { get; private set; }
    }
}

namespace System.Windows.Data
{
    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture);
    }
}

namespace System.Windows.Input
{
    public enum Key { None, Enter }

    public delegate void KeyEventHandler(object sender, KeyEventArgs e);

    public class KeyEventArgs : RoutedEventArgs
    {
        public Key Key { get; set; }
    }
}

namespace System.Windows.Ink
{
    /// <summary>Imported by the app, nothing in it used.</summary>
    public class Stroke { }
}

namespace System.Windows.Media.Animation
{
    /// <summary>Imported by the app, nothing in it used.</summary>
    public class Storyboard { }
}

namespace System.Windows.Documents
{
    /// <summary>Imported by the app, nothing in it used.</summary>
    public class Run { }
}
