using System.IO;
using System.IO.IsolatedStorage;
using System.Text;
using System.Windows.Media.Imaging;
using RALTAVIO.Controller;
using Xunit;

namespace RALTAVIO.Tests
{
    /// <summary>
    /// Session expiry, connection failures, app life, the server settings panel, local storage.
    /// </summary>
    public class AppLifeTests
    {
        [Fact]
        public void EndedSessionReturnsToLogin()
        {
            using (Phone phone = new Phone().Start())
            {
                phone.Home();
                lock (phone.Server)
                {
                    phone.Server.Sessions.Clear();
                }
                phone.OpenItem("zhgl", 0, "MainPage");
                Assert.Contains("您的会话已失效，请重新登录", phone.Host.Messages);
            }
        }

        [Fact]
        public void UnreachableServer()
        {
            using (Phone phone = new Phone().Start())
            {
                phone.Home();
                phone.Server.Dispose();
                phone.Host.TapItem("zhgl", 0);
                phone.Host.PumpUntil(() => phone.Host.Messages.Count > 0);
                Assert.Equal("服务器无法访问", phone.LastMessage);
            }
        }

        [Fact]
        public void ServerThatDoesNotAnswerInTime()
        {
            using (Phone phone = new Phone().Start())
            {
                phone.Home();
                phone.Server.Hang.Add("PsnCommonQueryAllChinaBankAccount");
                phone.Host.TapItem("zhgl", 0);
                Assert.Empty(phone.Host.Messages);
                phone.Host.Wait(300);
                Assert.Equal("连接服务器超时", phone.LastMessage);
                Assert.Equal("AccountPage", phone.Page);
            }
        }

        [Fact]
        public void AnsweredRequestDoesNotTimeOutTheNextOneOnTheSameClient()
        {
            using (Phone phone = new Phone().Start())
            {
                string captcha = phone.Captcha;
                phone.SignIn("zhangsan01", "wrong123");
                phone.Host.PumpUntil(() => phone.Captcha != captcha);
                phone.Host.Wait(200);
                phone.Server.Hang.Add("LoginWP7");
                phone.SignIn("zhangsan01");
                phone.Host.Wait(100);
                Assert.Single(phone.Host.Messages);
                phone.Host.Wait(200);
                Assert.Equal("连接服务器超时", phone.LastMessage);
            }
        }

        [Fact]
        public void TombstoneRoundTripPutsStateBack()
        {
            using (Phone phone = new Phone().Start())
            {
                phone.Home();
                phone.OpenItem("zhgl", 1, "TradePage");
                phone.OpenItem("jyxq", 0, "TradeDetailPage");
                phone.Host.Back();
                phone.Host.Back();
                phone.OpenItem("zhhk", 0, "AssociationAccount");
                phone.OpenItem("glzh", 0, "SetAssociationAccount");
                phone.Host.Type("money", "100");
                phone.Host.Tap("确定");
                phone.WaitFor("SureInformationPage");
                string cookie = WebHttp.Cookie;
                phone.Host.Deactivate();
                WebHttp.Cookie = null;
                ManagementData.homepageUrl = "";
                ManagementData.segmentId = "";
                ManagementData.Queryjyxq = new Object.AllChinaBankAccount.STransferDetail();
                ManagementData.Submit = new Object.AllChinaBankAccount.SLinkTransferSubmit();
                ManagementData.zhglzz = new Object.AllChinaBankAccount.RAllChinaBankAccount();
                phone.Host.Activate();
                Assert.Equal(cookie, WebHttp.Cookie);
                Assert.Equal("/HomePage.xaml", ManagementData.homepageUrl);
                Assert.Equal("1", ManagementData.segmentId);
                Assert.Equal("1001", ManagementData.Queryjyxq.request[0].@params.accountId);
                Assert.Equal("SureInformationPage", phone.Page);
                Assert.Equal("100.00", phone.Text("zzje"));
                Assert.Equal("4563******4567", phone.Text("zrzf"));
                phone.Host.Tap("确定");
                phone.WaitFor("TradeSucceed");
            }
        }

        [Fact]
        public void SettingsPanelPointsTheAppAtItsAddresses()
        {
            using (Phone phone = new Phone(versionChecked: false))
            {
                string bii = GetAppadress.str;
                string version = GetAppadress.sVersionIP;
                GetAppadress.debug = "on";
                phone.Server.Version["version"] = "1.2.0";
                phone.Host.Start();
                phone.Host.Pump();
                Assert.True(PhoneStandIn.PhoneHost.CanUse(phone.Host.Find("UserSet")));
                Assert.Throws<System.InvalidOperationException>(() => phone.Host.Tap("登录"));
                Assert.Null(phone.Captcha);
                phone.Host.Type("biiUrl", "ftp://127.0.0.1/BII/");
                phone.Host.Tap("SureBtn");
                Assert.Equal("Url格式不正确", phone.LastMessage);
                phone.Host.Type("biiUrl", bii);
                phone.Host.Type("versionUrl", version);
                phone.Host.Answers.Enqueue("取消");
                phone.Host.Tap("SureBtn");
                phone.Host.PumpUntil(() => phone.Captcha != null);
                Assert.False(PhoneStandIn.PhoneHost.CanUse(phone.Host.Find("UserSet")));
                Assert.Equal("新版本：修正了若干问题", phone.LastMessage);
                phone.SignIn("zhangsan01");
                phone.WaitFor("WelcomePage");
            }
        }

        [Fact]
        public void LocalStorageKeepsTextPicturesFoldersAndFiles()
        {
            DoIsolatedStorage store = new DoIsolatedStorage();
            IsolatedStorageFile files = IsolatedStorageFile.GetUserStoreForApplication();
            store.SaveStringToLocal("note.txt", "第一行");
            store.SaveStringToLocal("note.txt", "2026/12/13");
            Assert.Equal("2026/12/13", store.GetStringFromLocal("note.txt"));
            store.DeleteFileLocal("note.txt");
            store.DeleteFileLocal("note.txt");
            Assert.Equal("", store.GetStringFromLocal("note.txt"));

            byte[] picture = Encoding.ASCII.GetBytes("JPEG picture bytes");
            store.SaveStorageJpg(new MemoryStream(picture), "pic.jpg");
            Assert.Equal(picture, ((WriteableBitmap)store.ReadStorageJpg(null, "pic.jpg")).Bytes);
            store.DeleteFileLocal("pic.jpg");

            store.CreateDirectoryLocal("cache");
            Assert.True(files.DirectoryExists("cache"));
            store.CreateFileLocal("cache/empty.dat");
            Assert.True(files.FileExists("cache/empty.dat"));
            store.DeleteFileLocal("cache/empty.dat");
            store.DeleteDirectoryLocal("cache");
            Assert.False(files.DirectoryExists("cache"));
        }
    }
}
