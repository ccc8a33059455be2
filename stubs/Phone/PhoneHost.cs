// Stand-in for the phone itself: starts the app, pumps its dispatcher, plays the user's taps and keys,
// answers dialogs, moves the timers' clock and does the tombstone round trip. The console start and
// the tests both drive the app through this class.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Navigation;
using System.Windows.Threading;
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace PhoneStandIn
{
    public class PhoneHost
    {
        private readonly Func<Application> createApp;
        private readonly Func<PhoneApplicationFrame> rootFrame;
        private List<KeyValuePair<string, byte[]>> savedAppState;
        private Type[] savedAppTypes;
        private IDictionary<string, object> savedPageState;
        private static int requestsOut;
        private static readonly AsyncLocal<PhoneHost> startedBy = new AsyncLocal<PhoneHost>(OnThreadChanged);
        private int hostThread;
        private int threadsAtWork;

        /// <summary>
        /// Counts the HTTP requests under way, so the host knows the app is still waiting for one.
        /// </summary>
        static PhoneHost()
        {
            ActivitySource.AddActivityListener(new ActivityListener
            {
                ShouldListenTo = source => source.Name == "System.Net.Http",
                Sample = (ref ActivityCreationOptions<ActivityContext> options) => ActivitySamplingResult.PropagationData,
                ActivityStarted = activity => Interlocked.Increment(ref requestsOut),
                ActivityStopped = activity => Interlocked.Decrement(ref requestsOut)
            });
        }

        /// <summary>
        /// Counts the other threads that run work the app started (a request's callbacks), so the
        /// host knows the app is still busy before a request goes out and after its answer came.
        /// </summary>
        private static void OnThreadChanged(AsyncLocalValueChangedArgs<PhoneHost> args)
        {
            if (!args.ThreadContextChanged)
            {
                return;
            }
            if (args.CurrentValue != null && args.CurrentValue.hostThread != Environment.CurrentManagedThreadId)
            {
                Interlocked.Increment(ref args.CurrentValue.threadsAtWork);
            }
            if (args.PreviousValue != null && args.PreviousValue.hostThread != Environment.CurrentManagedThreadId)
            {
                Interlocked.Decrement(ref args.PreviousValue.threadsAtWork);
            }
        }

        /// <summary>
        /// The phone the app runs on; a plain one until a host starts an app.
        /// </summary>
        public static PhoneHost Current { get; private set; } = new PhoneHost(null, null);

        public PhoneHost(Func<Application> createApp, Func<PhoneApplicationFrame> rootFrame)
        {
            this.createApp = createApp;
            this.rootFrame = rootFrame;
        }

        #region ==========状态
        /// <summary>Answers for message boxes that need one, taken in order.</summary>
        public Queue<string> Answers { get; } = new Queue<string>();

        /// <summary>Asked when no queued answer is left; the console reads the next input line.</summary>
        public Func<string> ReadAnswer { get; set; }

        /// <summary>Called with every message box as it is shown.</summary>
        public Action<string> OnMessage { get; set; }

        /// <summary>Every message box text shown, oldest first.</summary>
        public List<string> Messages { get; } = new List<string>();

        public List<string> StorePages { get; } = new List<string>();
        public bool Closed { get; private set; }
        public string CloseReason { get; private set; }
        public bool Deactivated { get; private set; }
        public Application App { get; private set; }
        public PhoneApplicationFrame Frame { get; private set; }
        public PhoneApplicationPage Page { get { return Frame == null ? null : Frame.Content as PhoneApplicationPage; } }

        /// <summary>How long the app must stay idle before it counts as quiet.</summary>
        public int QuietMilliseconds { get; set; } = 10;

        /// <summary>How long a request under way, with nothing else to do, is waited for.</summary>
        public int RequestMilliseconds { get; set; } = 2000;
        #endregion

        #region ==========启动
        /// <summary>
        /// Creates the app, raises Launching and opens the manifest's start page.
        /// </summary>
        public void Start()
        {
            Current = this;
            hostThread = Environment.CurrentManagedThreadId;
            startedBy.Value = this;
            Dispatcher.Reset();
            Run(() =>
            {
                App = createApp();
                Frame = rootFrame();
                PhoneApplicationService.Current.RaiseLaunching();
                XElement manifest = XDocument.Load(XamlLoader.OpenResource("/" + App.GetType().Assembly.GetName().Name + ";component/Properties/WMAppManifest.xml")).Root;
                string start = manifest.Descendants().Select(e => (string)e.Attribute("NavigationPage")).First(p => p != null);
                Frame.Navigate(new Uri("/" + start, UriKind.Relative));
            });
            PumpUntil(() => Page != null);
            Action action;
            for (int queued = Dispatcher.Current.Count; queued > 0 && !Closed && Dispatcher.Current.TryTake(out action); queued--)
            {
                Run(action);
            }
        }

        internal string ShowMessage(string text, string caption, string[] buttons)
        {
            Messages.Add(text);
            OnMessage?.Invoke(buttons == null ? text : text + " [" + string.Join("/", buttons) + "]");
            if (buttons == null)
            {
                return null;
            }
            if (Answers.Count > 0)
            {
                return Answers.Dequeue();
            }
            return ReadAnswer == null ? null : ReadAnswer();
        }

        internal void OpenStore(string contentIdentifier)
        {
            StorePages.Add(contentIdentifier);
            OnMessage?.Invoke("store page opened: " + contentIdentifier);
        }

        private void Close(string reason)
        {
            Closed = true;
            CloseReason = reason;
        }
        #endregion

        #region ==========消息循环
        /// <summary>
        /// Runs an action as the UI thread does: an exception that escapes goes to the app's
        /// UnhandledException, and closes the app unless a handler marks it handled.
        /// </summary>
        private void Run(Action action)
        {
            if (Closed)
            {
                return;
            }
            try
            {
                action();
            }
            catch (Exception ex)
            {
                if (App == null || !App.RaiseUnhandledException(ex))
                {
                    Close(ex.GetType().Name + ": " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Whether work the app started (a request's callbacks) waits for or runs on another thread.
        /// </summary>
        private bool Working
        {
            get { return Volatile.Read(ref threadsAtWork) > 0 || ThreadPool.PendingWorkItemCount > 0; }
        }

        /// <summary>
        /// Runs queued work until nothing new has come for QuietMilliseconds.
        /// </summary>
        public void Pump()
        {
            PumpUntil(() => false, QuietMilliseconds);
        }

        /// <summary>
        /// Runs queued work until the condition holds, the app closes, or nothing has come for
        /// idleMilliseconds twice in a row with no work left on other threads; a request under way
        /// is waited for up to RequestMilliseconds. Returns whether the condition holds.
        /// </summary>
        public bool PumpUntil(Func<bool> condition, int idleMilliseconds = 5000)
        {
            Dispatcher dispatcher = Dispatcher.Current;
            Stopwatch sinceWork = Stopwatch.StartNew();
            bool quietOnce = false;
            while (!Closed)
            {
                if (condition())
                {
                    return true;
                }
                Action action;
                if (dispatcher.TryTake(out action))
                {
                    Run(action);
                    sinceWork.Restart();
                    quietOnce = false;
                    continue;
                }
                if (dispatcher.WaitForWork(idleMilliseconds))
                {
                    continue;
                }
                if (Working)
                {
                    sinceWork.Restart();
                    quietOnce = false;
                }
                else if (Volatile.Read(ref requestsOut) > 0 && sinceWork.ElapsedMilliseconds < RequestMilliseconds)
                {
                    quietOnce = false;
                }
                else if (quietOnce)
                {
                    break;
                }
                else
                {
                    quietOnce = true;
                }
            }
            return condition();
        }
        #endregion

        #region ==========用户操作
        /// <summary>
        /// The element of that x:Name on the current page, nested controls included.
        /// </summary>
        public FrameworkElement Find(string name)
        {
            return Page == null ? null : Walk(Page).FirstOrDefault(e => e.Name == name);
        }

        private static IEnumerable<FrameworkElement> Walk(FrameworkElement root)
        {
            yield return root;
            foreach (FrameworkElement child in root.LogicalChildren.ToList())
            {
                foreach (FrameworkElement e in Walk(child))
                {
                    yield return e;
                }
            }
        }

        private FrameworkElement Need(string name)
        {
            FrameworkElement element = Find(name);
            if (element == null)
            {
                throw new ArgumentException("no element named " + name + " on " + Page?.GetType().Name);
            }
            return element;
        }

        /// <summary>
        /// Whether the element and every element above it are visible and enabled.
        /// </summary>
        public static bool CanUse(FrameworkElement element)
        {
            for (DependencyObject e = element; e != null; e = (e as FrameworkElement)?.Parent)
            {
                UIElement u = e as UIElement;
                if (u != null && u.Visibility == Visibility.Collapsed)
                {
                    return false;
                }
                Control c = e as Control;
                if (c != null && !c.IsEnabled)
                {
                    return false;
                }
            }
            return true;
        }

        private void Act(Action action)
        {
            if (Closed || Deactivated)
            {
                throw new InvalidOperationException(Closed ? "the app is closed" : "the app is deactivated");
            }
            Run(action);
            Pump();
        }

        public void Type(string name, string text)
        {
            FrameworkElement element = Need(name);
            Act(() =>
            {
                if (element is PasswordBox)
                {
                    ((PasswordBox)element).Password = text;
                }
                else
                {
                    ((TextBox)element).Text = text;
                }
            });
        }

        /// <summary>
        /// Taps a button or link by x:Name, or an application-bar button by its text.
        /// </summary>
        public void Tap(string name)
        {
            ApplicationBarIconButton barButton = BarButtons().FirstOrDefault(b => b.Text == name);
            if (barButton != null && Find(name) == null)
            {
                if (!barButton.IsEnabled || !Page.ApplicationBar.IsVisible)
                {
                    throw new InvalidOperationException(name + " is disabled");
                }
                Act(barButton.Tap);
                return;
            }
            ButtonBase button = Need(name) as ButtonBase;
            if (button == null || !CanUse(button))
            {
                throw new InvalidOperationException(name + " cannot be tapped");
            }
            Act(button.Tap);
        }

        /// <summary>
        /// Taps the link in item INDEX of a list.
        /// </summary>
        public void TapItem(string list, int index)
        {
            ItemsControl items = (ItemsControl)Need(list);
            ButtonBase link = Walk(items.ItemContainers[index]).OfType<ButtonBase>().FirstOrDefault();
            if (link == null || !CanUse(items))
            {
                throw new InvalidOperationException("item " + index + " of " + list + " cannot be tapped");
            }
            Act(link.Tap);
        }

        public void Pick(string name, int index)
        {
            ListPicker picker = (ListPicker)Need(name);
            if (!CanUse(picker))
            {
                throw new InvalidOperationException(name + " cannot be used");
            }
            Act(() => picker.SelectedIndex = index);
        }

        public void Date(string name, DateTime value)
        {
            DatePicker picker = (DatePicker)Need(name);
            Act(() => picker.Value = value);
        }

        public void Enter(string name)
        {
            Control control = (Control)Need(name);
            Act(() => control.RaiseKeyDown(Key.Enter));
        }

        /// <summary>
        /// The page hears OnBackKeyPress; unless it cancelled or navigated itself the frame goes
        /// back, or the app closes when there is nowhere to go back to.
        /// </summary>
        public void Back()
        {
            Act(() =>
            {
                CancelEventArgs e = new CancelEventArgs();
                int before = Frame.NavigationRequests;
                Page.RaiseBackKeyPress(e);
                if (e.Cancel || Frame.NavigationRequests != before)
                {
                    return;
                }
                if (Frame.CanGoBack)
                {
                    Frame.GoBack();
                }
                else
                {
                    PhoneApplicationService.Current.RaiseClosing();
                    Close("closed by the back key");
                }
            });
        }

        /// <summary>
        /// Moves the timers' clock, so a timeout is seen without waiting for it.
        /// </summary>
        public void Wait(double seconds)
        {
            Act(() => Dispatcher.Current.Advance(TimeSpan.FromSeconds(seconds)));
        }
        #endregion

        #region ==========墓碑
        /// <summary>
        /// The page hears OnNavigatedFrom and the app Deactivated; app and page State are written
        /// with DataContractSerializer, as the phone does before it ends the process.
        /// </summary>
        public void Deactivate()
        {
            Act(() =>
            {
                Page.RaiseNavigatedFrom(new NavigationEventArgs());
                PhoneApplicationService.Current.RaiseDeactivated();
                savedAppState = Write(PhoneApplicationService.Current.State, out savedAppTypes);
                savedPageState = RoundTrip(Page.State);
                Frame.Tombstone(RoundTrip);
            });
            Deactivated = true;
        }

        /// <summary>
        /// The app State is read back, Activated is raised and the current page is made anew from
        /// its URI and its State.
        /// </summary>
        public void Activate()
        {
            Deactivated = false;
            Act(() =>
            {
                PhoneApplicationService.Current.State = Read(savedAppState, savedAppTypes);
                PhoneApplicationService.Current.RaiseActivated();
                Uri source = Frame.CurrentSource;
                Frame.Show(Frame.CreatePage(source, savedPageState), source);
            });
        }

        private static IDictionary<string, object> RoundTrip(IDictionary<string, object> state)
        {
            Type[] types;
            return Read(Write(state, out types), types);
        }

        private static List<KeyValuePair<string, byte[]>> Write(IDictionary<string, object> state, out Type[] types)
        {
            List<KeyValuePair<string, byte[]>> written = new List<KeyValuePair<string, byte[]>>();
            List<Type> kinds = new List<Type>();
            foreach (KeyValuePair<string, object> pair in state ?? new Dictionary<string, object>())
            {
                kinds.Add(pair.Value == null ? null : pair.Value.GetType());
                byte[] bytes = null;
                if (pair.Value != null)
                {
                    MemoryStream stream = new MemoryStream();
                    new DataContractSerializer(pair.Value.GetType()).WriteObject(stream, pair.Value);
                    bytes = stream.ToArray();
                }
                written.Add(new KeyValuePair<string, byte[]>(pair.Key, bytes));
            }
            types = kinds.ToArray();
            return written;
        }

        private static IDictionary<string, object> Read(List<KeyValuePair<string, byte[]>> written, Type[] types)
        {
            Dictionary<string, object> state = new Dictionary<string, object>();
            for (int i = 0; i < written.Count; i++)
            {
                state[written[i].Key] = written[i].Value == null ? null : new DataContractSerializer(types[i]).ReadObject(new MemoryStream(written[i].Value));
            }
            return state;
        }
        #endregion

        #region ==========显示
        private IEnumerable<ApplicationBarIconButton> BarButtons()
        {
            if (Page == null || Page.ApplicationBar == null)
            {
                return Enumerable.Empty<ApplicationBarIconButton>();
            }
            return Page.ApplicationBar.Buttons.OfType<ApplicationBarIconButton>();
        }

        /// <summary>
        /// The text an element shows: its text, content, or the texts inside it.
        /// </summary>
        public static string TextOf(object element)
        {
            if (element == null) return "";
            if (element is TextBlock) return ((TextBlock)element).Text ?? "";
            if (element is TextBox) return ((TextBox)element).Text;
            if (element is PasswordBox) return new string('*', ((PasswordBox)element).Password.Length);
            if (element is DatePicker) return ((DatePicker)element).Value?.ToString("yyyy-MM-dd") ?? "";
            if (element is ListPicker) return TextOf(((ListPicker)element).SelectedItem);
            if (element is ContentControl && !(((ContentControl)element).Content is FrameworkElement) && ((ContentControl)element).Content != null)
            {
                return ((ContentControl)element).Content.ToString();
            }
            if (element is FrameworkElement)
            {
                return string.Join(" ", Walk((FrameworkElement)element).Skip(1)
                    .Where(e => e is TextBlock || e is ButtonBase && !(((ButtonBase)e).Content is FrameworkElement))
                    .Select(TextOf).Where(t => t.Length > 0));
            }
            return element.ToString();
        }

        /// <summary>
        /// Each item's text: its template's texts, or the item itself.
        /// </summary>
        public static List<string> ItemsOf(ItemsControl items)
        {
            if (items.ItemContainers.Count > 0)
            {
                return items.ItemContainers.Select(TextOf).ToList();
            }
            return items.Items.Select(TextOf).ToList();
        }

        private static bool Hidden(FrameworkElement element)
        {
            for (FrameworkElement e = element; e != null; e = e.Parent as FrameworkElement)
            {
                if (e.Visibility == Visibility.Collapsed)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The page's class, each named element with its state, and the application bar.
        /// </summary>
        public string Show()
        {
            StringBuilder text = new StringBuilder();
            if (Closed)
            {
                return "app closed (" + CloseReason + ")";
            }
            if (Page == null)
            {
                return "no page";
            }
            text.AppendLine("page " + Page.GetType().Name);
            List<FrameworkElement> inLists = Walk(Page).OfType<ItemsControl>().SelectMany(i => i.ItemContainers).SelectMany(Walk).ToList();
            foreach (FrameworkElement e in Walk(Page).Skip(1).Where(e => !(e is Panel) && (!string.IsNullOrEmpty(e.Name) || e is TextBlock && e.Bindings.Count > 0 && !inLists.Contains(e))))
            {
                if (Hidden(e.Parent as FrameworkElement))
                {
                    continue;
                }
                StringBuilder line = new StringBuilder("  " + (e.Name ?? "{" + e.Bindings[0].Path + "}") + " (" + e.GetType().Name + ")");
                if (e.Visibility == Visibility.Collapsed)
                {
                    line.Append(" [collapsed]");
                }
                else if (!CanUse(e))
                {
                    line.Append(" [disabled]");
                }
                if (e is ItemsControl && !(e is Panorama))
                {
                    List<string> items = ItemsOf((ItemsControl)e);
                    line.Append(" items " + items.Count);
                    ListPicker picker = e as ListPicker;
                    if (picker != null)
                    {
                        line.Append(" selected " + picker.SelectedIndex);
                    }
                    text.AppendLine(line.ToString());
                    for (int i = 0; i < items.Count; i++)
                    {
                        text.AppendLine("    " + i + ": " + items[i]);
                    }
                    continue;
                }
                if (e is TextBlock || e is TextBox || e is PasswordBox || e is DatePicker || e is ButtonBase)
                {
                    line.Append(": " + TextOf(e).Replace("\r\n", " ").Replace("\n", " "));
                }
                if (e is Image)
                {
                    System.Windows.Media.Imaging.BitmapSource source = ((Image)e).Source as System.Windows.Media.Imaging.BitmapSource;
                    line.Append(source == null ? ": none" : ": picture of " + (source.Bytes == null ? 0 : source.Bytes.Length) + " bytes");
                }
                text.AppendLine(line.ToString());
            }
            foreach (ApplicationBarIconButton b in BarButtons())
            {
                text.AppendLine("  [bar] " + b.Text + (b.IsEnabled && Page.ApplicationBar.IsVisible ? "" : " [disabled]"));
            }
            return text.ToString().TrimEnd();
        }
        #endregion
    }
}
