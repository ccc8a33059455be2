/*
 * Builds one test session. A bank server runs on a free loopback port and its log lines are
 * collected. The app settings are pointed at that server, with the cookie and cached query state
 * reset. A stored update date decides whether the app checks its version at start, and a host
 * creates the app. Tests then start it, drive it through the host, and read pages, texts, messages
 * and the server's customer records, taking the sign-in captcha from the server log. Because the
 * app settings are static, tests run one at a time, and each session must be disposed to stop its
 * server.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using PhoneStandIn;
using RALTAVIO.Controller;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RALTAVIO.Tests
{
    /// <summary>
    /// The app on the phone stand-in, started as the start command does, against the bank server
    /// stand-in on a free loopback port (set as the settings panel would).
    /// </summary>
    public sealed class Phone : IDisposable
    {
        public BankServer.BankServer Server;
        public PhoneHost Host;
        public List<string> ServerLog = new List<string>();
        public int Port;

        public Phone(bool versionChecked = true, bool withServer = true)
        {
            // The same port number is used for the server and for both app addresses below.
            Port = FreePort();
            if (withServer)
            {
                Server = new BankServer.BankServer(Path.Combine(AppContext.BaseDirectory, "bank.json"), Port);
                // Appends lock ServerLog, matching the reads in Captcha and in the tests, because
                // log lines can arrive while the app is being pumped.
                Server.Log = line => { lock (ServerLog) ServerLog.Add(line); };
                Server.Start();
            }
            GetAppadress.str = "http://127.0.0.1:" + Port + "/BII/";
            GetAppadress.sVersionIP = "http://127.0.0.1:" + Port + "/version.xml";
            GetAppadress.debug = "off";
            WebHttp.Cookie = null;
            ManagementData.Queryjyxq = new Object.AllChinaBankAccount.STransferDetail();
            ManagementData.segmentId = "";
            ManagementData.homepageUrl = "";
            DoIsolatedStorage store = new DoIsolatedStorage();
            // The stored update date is deleted first and today's date is written only when
            // versionChecked is true, which lets a test choose whether the version prompt runs at
            // start.
            store.DeleteFileLocal("update.txt");
            if (versionChecked)
            {
                store.SaveStringToLocal("update.txt", DateTime.Now.Date.ToString("yyyy/MM/dd"));
            }
            Host = new PhoneHost(() => new App(), () => App.RootFrame);
        }

        private static int FreePort()
        {
            // Binding to port 0 lets the system choose an unused port; the listener is stopped
            // right away so the server can bind the same number.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>
        /// Starts the app and, with a server, waits for the first captcha.
        /// </summary>
        public Phone Start()
        {
            Host.Start();
            // Without a server no captcha can arrive, so the wait ends at once; with a server it
            // ends when the first captcha line shows up in the log.
            Host.PumpUntil(() => Server == null || Captcha != null);
            Host.Pump();
            return this;
        }

        public string Page { get { return Host.Page == null ? null : Host.Page.GetType().Name; } }

        public string Text(string name) { return PhoneHost.TextOf(Host.Find(name)); }

        public List<string> Items(string name) { return PhoneHost.ItemsOf((ItemsControl)Host.Find(name)); }

        public string LastMessage { get { return Host.Messages.LastOrDefault(); } }

        /// <summary>The captcha code the server printed last.</summary>
        public string Captcha
        {
            get
            {
                lock (ServerLog)
                {
                    // Matches every log line that begins with captcha and digits and returns the
                    // digits of the last match, or null before any captcha has been issued.
                    return ServerLog.Select(l => Regex.Match(l, @"^captcha (\d+)")).Where(m => m.Success).Select(m => m.Groups[1].Value).LastOrDefault();
                }
            }
        }

        public void WaitFor(string page)
        {
            // The failure text names the expected page, the page reached and every message shown,
            // which is what tells why a step did not land.
            Assert.True(Host.PumpUntil(() => Page == page), "expected " + page + " but on " + Page + ", messages: " + string.Join(" | ", Host.Messages));
            Host.Pump();
        }

        /// <summary>Taps the link in item INDEX of a list and waits for the page it opens.</summary>
        public void OpenItem(string list, int index, string page)
        {
            Host.TapItem(list, index);
            WaitFor(page);
        }

        public void SignIn(string loginName, string password = "abc12345")
        {
            Host.Type("username", loginName);
            Host.Type("userpwd", password);
            Host.Type("yanzhengma", Captcha);
            Host.Tap("登录");
        }

        /// <summary>Signs in and opens the home menu.</summary>
        public void Home(string loginName = "zhangsan01")
        {
            SignIn(loginName);
            WaitFor("WelcomePage");
            Host.Tap("gndh");
            // The wangwu10 login belongs to a segment with its own home page, so the expected page
            // name switches on that name.
            WaitFor(loginName == "wangwu10" ? "NormalHomePage" : "HomePage");
        }

        /// <summary>Whether the server holds a signed-in session.</summary>
        public bool SignedIn
        {
            get
            {
                // Locks on the server object, as the tests do when they read Sessions, and counts
                // a session as signed in when it has a customer attached.
                lock (Server)
                {
                    return Server.Sessions.Values.Any(s => s.Customer != null);
                }
            }
        }

        public System.Text.Json.Nodes.JsonObject Customer(string loginName) { return Server.Customer(loginName); }

        public void Dispose()
        {
            // A session made without a server has nothing to stop.
            if (Server != null)
            {
                Server.Dispose();
            }
        }
    }
}
