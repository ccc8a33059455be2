/*
 * Hosts the phone application object. It builds the root TransitionFrame, saves and restores the
 * session fields of WebHttp and ManagementData across deactivation, and offers two static helpers
 * for pages. Quit ends the app by throwing a private exception that the unhandled-exception
 * handler lets pass without breaking into the debugger. ClearStack empties the frame's back stack.
 * RootFrame becomes the RootVisual only after its first navigation completes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using RALTAVIO.Controller;

namespace RALTAVIO
{
    public partial class App : Application
    {
        /// <summary>
        /// 根框架
        /// </summary>
        public static PhoneApplicationFrame RootFrame { get; private set; }

        /// <summary>
        /// Guards InitializePhoneApplication so the frame and its handlers are created only once.
        /// </summary>
        private bool phoneApplicationInitialized = false;

        public App()
        {
            // Subscribed before InitializeComponent so that exceptions thrown while loading XAML
            // or building the frame reach the handler.
            UnhandledException += Application_UnhandledException;
            InitializeComponent();
            InitializePhoneApplication();
            if (System.Diagnostics.Debugger.IsAttached)
            {
                // Runs only with a debugger attached; turning off idle detection keeps the phone
                // from locking during a debug session.
                Application.Current.Host.Settings.EnableFrameRateCounter = false;
                PhoneApplicationService.Current.UserIdleDetectionMode = IdleDetectionMode.Disabled;
            }
        }

        private void Application_Launching(object sender, LaunchingEventArgs e)
        {
        }

        #region ==========恢复会话
        private void Application_Activated(object sender, ActivatedEventArgs e)
        {
            IDictionary<string, object> state = PhoneApplicationService.Current.State;
            // Each key is restored only if it is present; a fresh launch has an empty State, so
            // the static defaults stay.
            if (state.ContainsKey("Cookie"))
            {
                WebHttp.Cookie = state["Cookie"].ToString();
            }
            if (state.ContainsKey("homepageUrl"))
            {
                ManagementData.homepageUrl = state["homepageUrl"].ToString();
            }
            if (state.ContainsKey("segmentId"))
            {
                ManagementData.segmentId = state["segmentId"].ToString();
            }
            if (state.ContainsKey("Queryjyxq"))
            {
                // The as cast leaves Queryjyxq null if the stored value is of another type.
                ManagementData.Queryjyxq = state["Queryjyxq"] as Object.AllChinaBankAccount.STransferDetail;
            }
        }
        #endregion

        #region ==========保存会话
        private void Application_Deactivated(object sender, DeactivatedEventArgs e)
        {
            IDictionary<string, object> state = PhoneApplicationService.Current.State;
            // All four values are written every time, so Application_Activated finds each key
            // after any deactivation; null values are stored as well.
            state["Cookie"] = WebHttp.Cookie;
            state["homepageUrl"] = ManagementData.homepageUrl;
            state["segmentId"] = ManagementData.segmentId;
            state["Queryjyxq"] = ManagementData.Queryjyxq;
        }
        #endregion

        private void Application_Closing(object sender, ClosingEventArgs e)
        {
        }

        private void RootFrame_NavigationFailed(object sender, NavigationFailedEventArgs e)
        {
            if (System.Diagnostics.Debugger.IsAttached)
            {
                System.Diagnostics.Debugger.Break();
            }
        }

        #region ==========退出程序
        /// <summary>
        /// 退出程序
        /// </summary>
        public static void Quit()
        {
            // No code catches this. Application_UnhandledException receives it and returns without
            // setting Handled, so the runtime ends the app.
            throw new QuitException();
        }

        private class QuitException : Exception { }
        #endregion

        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            // Checked first so that a Quit never triggers the debugger break below.
            if (e.ExceptionObject is QuitException)
            {
                return;
            }
            if (System.Diagnostics.Debugger.IsAttached)
            {
                System.Diagnostics.Debugger.Break();
            }
        }

        private void InitializePhoneApplication()
        {
            if (phoneApplicationInitialized)
            {
                return;
            }
            // The frame is created here but not shown yet; RootVisual is assigned in
            // CompleteInitializePhoneApplication after the first navigation.
            RootFrame = new TransitionFrame();
            RootFrame.Navigated += CompleteInitializePhoneApplication;
            RootFrame.NavigationFailed += RootFrame_NavigationFailed;
            phoneApplicationInitialized = true;
        }

        private void CompleteInitializePhoneApplication(object sender, NavigationEventArgs e)
        {
            if (RootVisual != RootFrame)
            {
                RootVisual = RootFrame;
            }
            // The handler removes itself, so later navigations never reassign RootVisual.
            RootFrame.Navigated -= CompleteInitializePhoneApplication;
        }

        #region ==========清空回退栈
        /// <summary>
        /// 清空回退栈
        /// </summary>
        public static void ClearStack()
        {
            // The count is read once, before the loop. Each RemoveBackEntry shortens BackStack, so
            // a bound re-evaluated on every pass would stop about halfway. With three entries,
            // three removals leave the stack empty.
            int count = RootFrame.BackStack.Count();
            for (int i = 0; i < count; i++)
            {
                RootFrame.RemoveBackEntry();
            }
        }
        #endregion
    }
}
