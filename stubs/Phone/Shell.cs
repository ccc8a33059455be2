// Stand-in for the Windows Phone platform (shell, tasks, dialogs and pictures): the application bar,
// the app's lifetime service, the store task and the Guide box ask or tell the host; pictures keep
// their bytes, with no codec.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using PhoneStandIn;

namespace Microsoft.Phone.Shell
{
    #region ==========应用程序栏
    public interface IApplicationBar
    {
        bool IsVisible { get; set; }
        bool IsMenuEnabled { get; set; }
        IList Buttons { get; }
    }

    public class ApplicationBar : IApplicationBar
    {
        public bool IsVisible { get; set; } = true;
        public bool IsMenuEnabled { get; set; } = true;
        public IList Buttons { get; } = new List<object>();
    }

    public class ApplicationBarIconButton
    {
        public string Text { get; set; }
        public Uri IconUri { get; set; }
        public bool IsEnabled { get; set; } = true;
        public event EventHandler Click;

        internal void Tap() { Click?.Invoke(this, EventArgs.Empty); }
    }
    #endregion

    #region ==========生命周期
    public enum IdleDetectionMode { Enabled, Disabled }

    public class LaunchingEventArgs : EventArgs { }

    public class ActivatedEventArgs : EventArgs { }

    public class DeactivatedEventArgs : EventArgs { }

    public class ClosingEventArgs : EventArgs { }

    /// <summary>
    /// Created by App.xaml; the host raises its events.
    /// </summary>
    public class PhoneApplicationService
    {
        public PhoneApplicationService()
        {
            Current = this;
        }

        public static PhoneApplicationService Current { get; private set; }
        public IDictionary<string, object> State { get; internal set; } = new Dictionary<string, object>();
        public IdleDetectionMode UserIdleDetectionMode { get; set; }

        public event EventHandler<LaunchingEventArgs> Launching;
        public event EventHandler<ActivatedEventArgs> Activated;
        public event EventHandler<DeactivatedEventArgs> Deactivated;
        public event EventHandler<ClosingEventArgs> Closing;

        internal void RaiseLaunching() { Launching?.Invoke(this, new LaunchingEventArgs()); }

        internal void RaiseActivated() { Activated?.Invoke(this, new ActivatedEventArgs()); }

        internal void RaiseDeactivated() { Deactivated?.Invoke(this, new DeactivatedEventArgs()); }

        internal void RaiseClosing() { Closing?.Invoke(this, new ClosingEventArgs()); }
    }
    #endregion
}

namespace Microsoft.Phone.Tasks
{
    /// <summary>
    /// Tells the host which store page would open.
    /// </summary>
    public class MarketplaceDetailTask
    {
        public string ContentIdentifier { get; set; }

        public void Show()
        {
            PhoneHost.Current.OpenStore(ContentIdentifier);
        }
    }
}

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum MessageBoxIcon { None, Error, Warning, Alert }

    /// <summary>
    /// The message box of the Guide: the host shows it and the callback gets the pressed button's
    /// index, or null when the box was closed another way.
    /// </summary>
    public static class Guide
    {
        private class BoxResult : IAsyncResult
        {
            public int? Button;
            public object AsyncState { get; set; }
            public WaitHandle AsyncWaitHandle { get { return null; } }
            public bool CompletedSynchronously { get { return false; } }
            public bool IsCompleted { get { return true; } }
        }

        /// <summary>
        /// The box is shown later from the dispatcher queue. The result reports IsCompleted from
        /// the start and has a null wait handle, unlike XNA, whose result completes only once the
        /// box is answered. focusButton and icon are ignored here.
        /// </summary>
        public static IAsyncResult BeginShowMessageBox(string title, string text, IEnumerable<string> buttons, int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            List<string> names = new List<string>(buttons);
            BoxResult result = new BoxResult { AsyncState = state };
            System.Windows.Threading.Dispatcher.Current.BeginInvoke(() =>
            {
                string answer = PhoneHost.Current.ShowMessage(text, title, names.ToArray());
                int index;
                if (answer != null && names.Contains(answer))
                {
                    result.Button = names.IndexOf(answer);
                }
                else if (int.TryParse(answer, out index) && index >= 0 && index < names.Count)
                {
                    result.Button = index;
                }
                callback?.Invoke(result);
            });
            return result;
        }

        public static int? EndShowMessageBox(IAsyncResult result)
        {
            return ((BoxResult)result).Button;
        }
    }
}

namespace System.Windows.Media.Imaging
{
    public class BitmapSource : ImageSource
    {
        /// <summary>
        /// The picture's bytes as they were given; no codec is run.
        /// </summary>
        public byte[] Bytes { get; protected set; }

        public void SetSource(Stream streamSource)
        {
            MemoryStream copy = new MemoryStream();
            streamSource.CopyTo(copy);
            Bytes = copy.ToArray();
        }
    }

    public class BitmapImage : BitmapSource
    {
        public BitmapImage() { }
    }

    public class WriteableBitmap : BitmapSource
    {
        public WriteableBitmap(int pixelWidth, int pixelHeight) { }

        public void LoadJpeg(Stream source) { SetSource(source); }

        /// <summary>
        /// Writes the kept bytes unchanged and ignores size, orientation and quality, where
        /// Silverlight encodes the pixels as JPEG. Nothing is written when no source was set.
        /// </summary>
        public void SaveJpeg(Stream targetStream, int targetWidth, int targetHeight, int orientation, int quality)
        {
            if (Bytes != null)
            {
                targetStream.Write(Bytes, 0, Bytes.Length);
            }
        }
    }
}

namespace Microsoft.Phone
{
    public static class PictureDecoder
    {
        public static WriteableBitmap DecodeJpeg(Stream source)
        {
            WriteableBitmap bitmap = new WriteableBitmap(0, 0);
            bitmap.SetSource(source);
            return bitmap;
        }
    }
}
