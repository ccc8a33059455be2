/*
 * Checks app start. A version server that cannot be reached shows a message and closes the app.
 * Each version reply leads to its own prompt, or to none. The captcha image is loaded at start and
 * replaced on request. Version cases set the server's version reply before start and queue the
 * answer the prompt will take.
 */
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using RALTAVIO.Controller;
using Xunit;

namespace RALTAVIO.Tests
{
    /// <summary>
    /// Start and version check, captcha.
    /// </summary>
    public class StartTests
    {
        [Fact]
        public void FailingVersionServerClosesTheApp()
        {
            // Without a server and without today's update date, the version request has nothing to
            // reach.
            using (Phone phone = new Phone(versionChecked: false, withServer: false))
            {
                phone.Host.Start();
                phone.Host.Pump();
                Assert.Contains("获取版本信息失败", phone.Host.Messages);
                Assert.True(phone.Host.Closed);
            }
        }

        /// <summary>
        /// 1.0.0 brings no prompt. A newer optional version offers the store and can be declined. A
        /// required version opens the store on download and closes the app on any other answer.
        /// </summary>
        [Theory]
        [InlineData("1.0.0", "false", null, false, false)]
        [InlineData("1.2.0", "false", "下载", true, false)]
        [InlineData("1.2.0", "false", "取消", false, false)]
        [InlineData("2.0.0", "true", "下载", true, false)]
        [InlineData("2.0.0", "true", "later", false, true)]
        public void VersionPrompts(string version, string mustUpdate, string answer, bool store, bool closed)
        {
            using (Phone phone = new Phone(versionChecked: false))
            {
                phone.Server.Version["version"] = version;
                phone.Server.Version["mustupdate"] = mustUpdate;
                if (answer != null)
                {
                    phone.Host.Answers.Enqueue(answer);
                }
                phone.Start();
                Assert.Equal(answer != null, phone.Host.Messages.Count > 0);
                Assert.Equal(store ? new[] { "ralta-mobile-banking" } : new string[0], phone.Host.StorePages.ToArray());
                Assert.Equal(closed, phone.Host.Closed);
                // The update date is written back only in the optional cases; after a required
                // update it stays empty.
                Assert.NotEqual(mustUpdate == "true", new DoIsolatedStorage().GetStringFromLocal("update.txt").Length > 0);
            }
        }

        [Fact]
        public void CaptchaArrivesAndTheLinkFetchesANewOne()
        {
            using (Phone phone = new Phone().Start())
            {
                BitmapImage first = ((Image)phone.Host.Find("pic")).Source as BitmapImage;
                Assert.NotEmpty(first.Bytes);
                string code = phone.Captcha;
                // Counting captcha lines, not comparing codes, detects the new fetch even when it
                // prints the same digits.
                int before = phone.ServerLog.Count(l => l.StartsWith("captcha"));
                phone.Host.Tap("yambt");
                phone.Host.PumpUntil(() => phone.ServerLog.Count(l => l.StartsWith("captcha")) > before);
                phone.Host.Pump();
                Assert.NotSame(first, ((Image)phone.Host.Find("pic")).Source);
                // Exactly one server session must hold the newest code.
                Assert.Single(phone.Server.Sessions.Values, s => s.Captcha == phone.Captcha);
            }
        }
    }
}
