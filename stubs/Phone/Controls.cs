// Stand-in for the Windows Phone platform (System.Windows.Controls): controls keep their state and
// raise their events; nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace System.Windows.Controls
{
    #region ==========基础控件
    public class Control : FrameworkElement
    {
        public bool IsEnabled { get; set; } = true;
        public event KeyEventHandler KeyDown;

        /// <summary>
        /// Nothing is drawn and no keyboard comes up, so focus changes nothing.
        /// </summary>
        public bool Focus()
        {
            return true;
        }

        internal void RaiseKeyDown(Key key)
        {
            KeyDown?.Invoke(this, new KeyEventArgs { Key = key });
        }
    }

    public class ContentControl : Control
    {
        private object content;

        public object Content
        {
            get { return content; }
            set
            {
                content = value;
                FrameworkElement element = value as FrameworkElement;
                if (element != null)
                {
                    element.Parent = this;
                    PhoneStandIn.XamlLoader.RefreshBindings(element);
                }
            }
        }

        public DataTemplate ContentTemplate { get; set; }

        internal override IEnumerable<FrameworkElement> LogicalChildren
        {
            get
            {
                if (content is FrameworkElement)
                {
                    yield return (FrameworkElement)content;
                }
            }
        }
    }

    /// <summary>
    /// A control made from its own XAML, which becomes its Content.
    /// </summary>
    public class UserControl : ContentControl
    {
    }

    public class Page : UserControl
    {
    }
    #endregion

    #region ==========面板
    /// <summary>
    /// Children of a panel; adding one makes the panel its parent.
    /// </summary>
    public class UIElementCollection : Collection<UIElement>
    {
        private readonly FrameworkElement owner;

        internal UIElementCollection(FrameworkElement owner) { this.owner = owner; }

        protected override void InsertItem(int index, UIElement item)
        {
            base.InsertItem(index, item);
            FrameworkElement element = item as FrameworkElement;
            if (element != null)
            {
                element.Parent = owner;
                PhoneStandIn.XamlLoader.RefreshBindings(element);
            }
        }
    }

    public class Panel : FrameworkElement
    {
        public Panel() { Children = new UIElementCollection(this); }

        public UIElementCollection Children { get; private set; }

        internal override IEnumerable<FrameworkElement> LogicalChildren
        {
            get { return Children.OfType<FrameworkElement>(); }
        }
    }

    public class Grid : Panel { }

    public class StackPanel : Panel { }
    #endregion

    #region ==========文本
    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; }
    }

    public delegate void TextChangedEventHandler(object sender, TextChangedEventArgs e);

    public class TextChangedEventArgs : RoutedEventArgs { }

    /// <summary>
    /// TextChanged is raised through the dispatcher after every change of Text, also from code,
    /// as on the phone.
    /// </summary>
    public class TextBox : Control
    {
        private string text = "";

        public string Text
        {
            get { return text; }
            set
            {
                string newText = value ?? "";
                if (newText == text)
                {
                    return;
                }
                text = newText;
                Dispatcher.BeginInvoke(() => TextChanged?.Invoke(this, new TextChangedEventArgs()));
            }
        }

        public int SelectionStart { get; set; }
        public event TextChangedEventHandler TextChanged;
    }

    public class PasswordBox : Control
    {
        public string Password { get; set; } = "";
    }
    #endregion

    #region ==========按钮与图片
    public class Button : ButtonBase { }

    /// <summary>
    /// A tap raises Click and then, when NavigateUri is set, navigates the frame of its page.
    /// </summary>
    public class HyperlinkButton : ButtonBase
    {
        public Uri NavigateUri { get; set; }
        public string TargetName { get; set; }

        internal override void OnClick()
        {
            base.OnClick();
            if (NavigateUri != null)
            {
                for (DependencyObject e = this; e != null; e = (e as FrameworkElement)?.Parent)
                {
                    Microsoft.Phone.Controls.PhoneApplicationPage page = e as Microsoft.Phone.Controls.PhoneApplicationPage;
                    if (page != null)
                    {
                        page.NavigationService.Navigate(NavigateUri);
                        return;
                    }
                }
            }
        }
    }

    public class Image : FrameworkElement
    {
        public ImageSource Source { get; set; }
    }
    #endregion

    #region ==========列表
    public class ScrollViewer : ContentControl
    {
        public double VerticalOffset { get; private set; }

        public void ScrollToVerticalOffset(double offset) { VerticalOffset = offset; }
    }

    /// <summary>
    /// Items added here, from XAML or code, are announced to the owning control.
    /// </summary>
    public class ItemCollection : Collection<object>
    {
        private readonly ItemsControl owner;

        internal ItemCollection(ItemsControl owner) { this.owner = owner; }

        protected override void InsertItem(int index, object item)
        {
            base.InsertItem(index, item);
            if (!owner.filling) owner.OnItemsChanged();
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            if (!owner.filling) owner.OnItemsChanged();
        }
    }

    /// <summary>
    /// Shows its ItemsSource, or its own Items; each item is its ItemTemplate made anew with the
    /// item as DataContext.
    /// </summary>
    public class ItemsControl : Control
    {
        private IEnumerable itemsSource;
        private DataTemplate itemTemplate;
        /// <summary>
        /// True while ItemsSource replaces the items, which is one change to them.
        /// </summary>
        internal bool filling;

        public ItemsControl() { Items = new ItemCollection(this); }

        public ItemCollection Items { get; private set; }

        /// <summary>
        /// The element made for each item, or the item itself when it is an element.
        /// </summary>
        public List<FrameworkElement> ItemContainers { get; } = new List<FrameworkElement>();

        public IEnumerable ItemsSource
        {
            get { return itemsSource; }
            set
            {
                itemsSource = value;
                filling = true;
                Items.Clear();
                if (value != null)
                {
                    foreach (object item in value)
                    {
                        Items.Add(item);
                    }
                }
                filling = false;
                OnItemsChanged();
            }
        }

        public DataTemplate ItemTemplate
        {
            get { return itemTemplate; }
            set
            {
                itemTemplate = value;
                OnItemsChanged();
            }
        }

        internal virtual void OnItemsChanged()
        {
            ItemContainers.Clear();
            foreach (object item in Items)
            {
                FrameworkElement container = item as FrameworkElement;
                if (container == null && itemTemplate != null)
                {
                    container = itemTemplate.LoadContent() as FrameworkElement;
                    if (container != null)
                    {
                        container.DataContext = item;
                    }
                }
                if (container != null)
                {
                    container.Parent = this;
                    ItemContainers.Add(container);
                }
            }
        }

        internal override IEnumerable<FrameworkElement> LogicalChildren
        {
            get { return ItemContainers; }
        }
    }

    /// <summary>
    /// Its only visual child is the ScrollViewer that holds the items.
    /// </summary>
    public class ListBox : ItemsControl
    {
        internal ScrollViewer ScrollHost = new ScrollViewer();

        public ListBox() { ScrollHost.Parent = this; }
    }

    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

    public class SelectionChangedEventArgs : RoutedEventArgs
    {
    }
    #endregion
}

namespace System.Windows.Controls.Primitives
{
    /// <summary>
    /// Base of the tappable controls.
    /// </summary>
    public class ButtonBase : ContentControl
    {
        public event RoutedEventHandler Click;

        internal virtual void OnClick()
        {
            Click?.Invoke(this, new RoutedEventArgs());
        }

        internal void Tap() { OnClick(); }
    }
}

namespace System.Windows.Media
{
    public class ImageSource : DependencyObject { }

    /// <summary>
    /// A ListBox has its ScrollViewer as only child; other elements have their logical children.
    /// </summary>
    public static class VisualTreeHelper
    {
        private static List<FrameworkElement> Children(DependencyObject reference)
        {
            System.Windows.Controls.ListBox list = reference as System.Windows.Controls.ListBox;
            if (list != null)
            {
                return new List<FrameworkElement> { list.ScrollHost };
            }
            if (reference is System.Windows.Controls.ScrollViewer && ((FrameworkElement)reference).Parent is System.Windows.Controls.ListBox)
            {
                return ((System.Windows.Controls.ListBox)((FrameworkElement)reference).Parent).ItemContainers;
            }
            FrameworkElement element = reference as FrameworkElement;
            return element == null ? new List<FrameworkElement>() : element.LogicalChildren.ToList();
        }

        public static int GetChildrenCount(DependencyObject reference) { return Children(reference).Count; }

        public static DependencyObject GetChild(DependencyObject reference, int childIndex) { return Children(reference)[childIndex]; }
    }
}
