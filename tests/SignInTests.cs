/*
 * Runs the sign-in page against the server and checks which refusals happen on the phone, which
 * come from the server, and where each account's status leads after sign-in. It also checks the
 * welcome and home menus for two customer segments, and the confirm dialog on back that ends the
 * server session. Each test builds its own app and server, so server state from one test never
 * reaches the next.
 */
using System.Linq;
using Xunit;

namespace RALTAVIO.Tests
{
    /// <summary>
    /// Sign in, welcome and home menus, sign out.
    /// </summary>
    public class SignInTests
    {
        [Theory]
        [InlineData("", "abc12345", "1234", "请输入用户名！")]
        [InlineData("zhangsan01", "", "1234", "请输入密码！")]
        [InlineData("zhangsan01", "abc1", "1234", "密码长度应为6到20位，请重新输入！")]
        [InlineData("zhangsan01", "abc12345", "", "请输入验证码！")]
        public void IncompleteFormsAreRefusedWithoutSending(string name, string password, string captcha, string message)
        {
            using (Phone phone = new Phone().Start())
            {
                // The captcha shown at start is kept to prove the form was never sent: a sent form
                // brings a new captcha, as the wrong-password test shows, and the session must
                // still hold this one.
                string shown = phone.Captcha;
                phone.Host.Type("username", name);
                phone.Host.Type("userpwd", password);
                phone.Host.Type("yanzhengma", captcha);
                phone.Host.Tap("登录");
                Assert.Equal(message, phone.LastMessage);
                Assert.Equal("MainPage", phone.Page);
                lock (phone.Server)
                {
                    Assert.Contains(phone.Server.Sessions.Values, s => s.Captcha == shown);
                }
            }
        }

        [Fact]
        public void WrongPasswordShowsTheServersMessageAndANewCaptcha()
        {
            using (Phone phone = new Phone().Start())
            {
                string captcha = phone.Captcha;
                phone.SignIn("zhangsan01", "wrong123");
                // The server's refusal comes with a new captcha, so a change in the logged code
                // marks the reply as handled.
                phone.Host.PumpUntil(() => phone.Captcha != captcha);
                Assert.Equal("用户名或密码错误，您已连续输错1次", phone.LastMessage);
                Assert.Equal("MainPage", phone.Page);
                Assert.NotEqual(captcha, phone.Captcha);
            }
        }

        /// <summary>
        /// The login names select server records in different states: three with different
        /// greetings, one of them numeric, and two that must reset or change their details before
        /// going on.
        /// </summary>
        [Theory]
        [InlineData("zhangsan01", "WelcomePage", "尊敬的张三先生，您好！")]
        [InlineData("lisi66", "WelcomePage", "尊敬的贵宾李四女士，您好！")]
        [InlineData("12345678", "WelcomePage", "尊敬的赵六女士，您好！")]
        [InlineData("reset01", "ResetLoginInfoPage", null)]
        [InlineData("modify02", "ModifyPass", null)]
        public void SignInLeadsWhereTheStatusSays(string name, string page, string greeting)
        {
            using (Phone phone = new Phone().Start())
            {
                phone.SignIn(name);
                phone.WaitFor(page);
                if (greeting != null)
                {
                    Assert.StartsWith(greeting, phone.Text("userName"));
                }
                // Only the numeric login gets the first-sign-in notice checked here; every other
                // case must show none.
                Assert.Equal(name == "12345678", phone.Host.Messages.Any(m => m.StartsWith("使用用户名首次登录时需重新修改")));
            }
        }

        [Theory]
        [InlineData("zhangsan01", "HomePage")]
        [InlineData("wangwu10", "NormalHomePage")]
        public void WelcomeButtonOpensTheHomeOfTheSegment(string name, string home)
        {
            using (Phone phone = new Phone().Start())
            {
                phone.Home(name);
                Assert.Equal(home, phone.Page);
                Assert.EndsWith(" V1.0.0", phone.Text("version"));
                // Both segments show the same account menu, and its second item opens the trade
                // page in each.
                Assert.Equal(new[] { "账户详情", "交易明细" }, phone.Items("zhgl"));
                phone.OpenItem("zhgl", 1, "TradePage");
            }
        }

        [Fact]
        public void HomeMenusOpenTheirPages()
        {
            using (Phone phone = new Phone().Start())
            {
                phone.Home();
                Assert.Equal(new[] { "关联账户转账" }, phone.Items("zhhk"));
                Assert.Equal(new[] { "交易限额设置" }, phone.Items("grsz"));
                phone.OpenItem("zhhk", 0, "AssociationAccount");
                phone.Host.Back();
                phone.WaitFor("HomePage");
                phone.OpenItem("grsz", 0, "LimitSetup");
                Assert.Equal(new[] { "关联账户转账限额" }, phone.Items("listType"));
                phone.OpenItem("listType", 0, "ReadLimit");
            }
        }

        /// <summary>
        /// The cases cover back from the welcome page and from each segment's home page.
        /// </summary>
        [Theory]
        [InlineData("zhangsan01", false)]
        [InlineData("zhangsan01", true)]
        [InlineData("wangwu10", true)]
        public void BackAsksAndOkSignsOut(string name, bool fromHome)
        {
            using (Phone phone = new Phone().Start())
            {
                phone.SignIn(name);
                phone.WaitFor("WelcomePage");
                if (fromHome)
                {
                    phone.Host.Tap("gndh");
                    phone.Host.Pump();
                }
                string page = phone.Page;
                // The next dialog takes the queued answer, so queuing cancel first checks that
                // declining keeps both the page and the server session.
                phone.Host.Answers.Enqueue("cancel");
                phone.Host.Back();
                Assert.Equal(page, phone.Page);
                Assert.True(phone.SignedIn);
                phone.Host.Answers.Enqueue("ok");
                phone.Host.Back();
                phone.WaitFor("MainPage");
                // The session is polled because the page can change before the server has handled
                // the sign-out.
                phone.Host.PumpUntil(() => !phone.SignedIn);
                Assert.False(phone.SignedIn);
            }
        }
    }
}
