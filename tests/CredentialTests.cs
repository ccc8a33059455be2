using Xunit;

namespace RALTAVIO.Tests
{
    /// <summary>
    /// Forced password change, forced login-name and password reset.
    /// </summary>
    public class CredentialTests
    {
        /// <summary>
        /// Ends the wait on either outcome, a message or the welcome page, so refusal tests and
        /// success tests can share this helper. Messages is never cleared here.
        /// </summary>
        private static void Fill(Phone phone, string oldPass, string newPass, string again)
        {
            phone.Host.Type("OldPass", oldPass);
            phone.Host.Type("NewPass", newPass);
            phone.Host.Type("ReNewPass", again);
            phone.Host.Tap("确定");
            phone.Host.PumpUntil(() => phone.Host.Messages.Count > 0 || phone.Page == "WelcomePage");
        }

        /// <summary>
        /// The "ok" answer is queued before Back because the sign-out prompt takes its answer from
        /// the queue when Back raises it.
        /// </summary>
        private static void SignInAgain(Phone phone, string name, string password)
        {
            phone.Host.Answers.Enqueue("ok");
            phone.Host.Back();
            phone.WaitFor("MainPage");
            // SignIn types the last captcha in the server log, so a fresh one is requested first.
            phone.Host.Tap("yambt");
            phone.Host.Pump();
            phone.SignIn(name, password);
            phone.WaitFor("WelcomePage");
        }

        [Fact]
        public void ForcedPasswordChangeSignsInWithTheNewPassword()
        {
            using (Phone phone = new Phone().Start())
            {
                phone.SignIn("modify02");
                phone.WaitFor("ModifyPass");
                Fill(phone, "abc12345", "newpass88", "newpass88");
                phone.WaitFor("WelcomePage");
                Assert.StartsWith("尊敬的贵宾孙八先生，您好！", phone.Text("userName"));
                SignInAgain(phone, "modify02", "newpass88");
                // Signing in with the new password now leads straight to the welcome page, and the
                // stored status reads "0".
                Assert.Equal("0", (string)phone.Customer("modify02")["loginStatus"]);
            }
        }

        /// <summary>
        /// Every row is refused and the page stays ModifyPass. Both local and server refusals end
        /// Fill's wait, because each one adds a message. Examples: "abc1" and "new1" fail on
        /// length, "modify02" equals the login name, and "abc 1234x" contains a space.
        /// </summary>
        [Theory]
        [InlineData("", "newpass88", "newpass88", "请输入原密码！")]
        [InlineData("abc12345", "", "newpass88", "请输入新密码！")]
        [InlineData("abc12345", "newpass88", "", "新输入确认密码！")]
        [InlineData("abc1", "newpass88", "newpass88", "旧密码长度应为6到20位，请重新输入！")]
        [InlineData("abc12345", "new1", "new1", "新密码长度应为8到20位，请重新输入！")]
        [InlineData("abc12345", "abc12345", "abc12345", "新密码和原密码不能相同，请重新输入！")]
        [InlineData("abc12345", "modify02", "modify02", "密码不能与登录手机号或用户名相同，请重新输入！")]
        [InlineData("abc12345", "newpass88", "newpass89", "新密码和确认密码不一致，请重新输入！")]
        [InlineData("abc12345", "13800000002", "13800000002", "密码不能等于手机号，请重新输入！")]
        [InlineData("abc12345", "19850505", "19850505", "密码不能设置为证件号的子串，请重新输入！")]
        [InlineData("abc12345", "aaaaaaaa", "aaaaaaaa", "密码信息不能为全相同的字符，请重新输入！")]
        [InlineData("abc12345", "abcdefgh", "abcdefgh", "密码不能设置成按字母表顺序或倒叙排列的信息，请重新输入！")]
        [InlineData("abc12345", "87654321", "87654321", "密码不能设置为递增或递减的数字，请重新输入！")]
        [InlineData("abc12345", "11112222", "11112222", "密码不能设置为连续的双重复数字（如：11223344）或四重复数字（如：11112222），请重新输入！")]
        [InlineData("abc12345", "abc 1234x", "abc 1234x", "新密码包含不可见字符，请重新输入！")]
        [InlineData("abc12345", "!@#$%^&*", "!@#$%^&*", "密码信息中应包含至少一个字母或数字，请重新输入！")]
        [InlineData("abc12345", "abcdef全角字", "abcdef全角字", "不能输入全角字符")]
        [InlineData("wrong123", "newpass88", "newpass88", "原密码输入错误，请重新输入")]
        public void PasswordChangeRules(string oldPass, string newPass, string again, string message)
        {
            using (Phone phone = new Phone().Start())
            {
                phone.SignIn("modify02");
                phone.WaitFor("ModifyPass");
                Fill(phone, oldPass, newPass, again);
                // Only the last message is compared. If an input broke more than one rule, the row
                // would also fix which check runs first.
                Assert.Equal(message, phone.LastMessage);
                Assert.Equal("ModifyPass", phone.Page);
            }
        }

        [Fact]
        public void ForcedResetSignsInWithTheNewNameAndPassword()
        {
            using (Phone phone = new Phone().Start())
            {
                phone.SignIn("reset01");
                phone.WaitFor("ResetLoginInfoPage");
                phone.Host.Type("NewUserId", "zhangsan01");
                Fill(phone, "abc12345", "newpass88", "newpass88");
                // A name held by another customer gives a different message from the customer's
                // own current name (see ResetRules).
                Assert.Equal("该用户名已被使用，请重新输入", phone.LastMessage);
                phone.Host.Type("NewUserId", "qianqi2026");
                // Messages still holds the refusal above, so Fill's wait returns at once. WaitFor
                // on the next line does the real waiting.
                Fill(phone, "abc12345", "newpass88", "newpass88");
                phone.WaitFor("WelcomePage");
                SignInAgain(phone, "qianqi2026", "newpass88");
                // The greeting is checked after the second sign-in, which shows that the renamed
                // login reaches the welcome page.
                Assert.StartsWith("尊敬的钱七女士，您好！", phone.Text("userName"));
            }
        }

        /// <summary>
        /// Fill gets newPass twice, so the confirmation always matches and only the name and
        /// new-password rules are tested. In the fourth row the password is checked against the
        /// name being set, not only the current one.
        /// </summary>
        [Theory]
        [InlineData("", "abc12345", "newpass88", "请输入新用户名！")]
        [InlineData("qian7", "abc12345", "newpass88", "新用户名长度应为6到20位，请重新输入！")]
        [InlineData("reset01", "abc12345", "newpass88", "用户名已存在，请重新输入！")]
        [InlineData("qianqi2026", "abc12345", "qianqi2026", "密码不能与登录手机号或用户名相同，请重新输入！")]
        [InlineData("qianqi2026", "abc12345", "abcdefgh", "密码不能设置成按字母表顺序或倒叙排列的信息，请重新输入！")]
        public void ResetRules(string name, string oldPass, string newPass, string message)
        {
            using (Phone phone = new Phone().Start())
            {
                phone.SignIn("reset01");
                phone.WaitFor("ResetLoginInfoPage");
                phone.Host.Type("NewUserId", name);
                Fill(phone, oldPass, newPass, newPass);
                Assert.Equal(message, phone.LastMessage);
                Assert.Equal("ResetLoginInfoPage", phone.Page);
            }
        }

        [Fact]
        public void BackFromAForcedChangeAsksAndSignsOut()
        {
            using (Phone phone = new Phone().Start())
            {
                phone.SignIn("modify02");
                phone.WaitFor("ModifyPass");
                // Each answer must be in the queue before the Back that raises the prompt.
                // "cancel" leaves the page and the session as they were.
                phone.Host.Answers.Enqueue("cancel");
                phone.Host.Back();
                Assert.Equal("ModifyPass", phone.Page);
                phone.Host.Answers.Enqueue("ok");
                phone.Host.Back();
                phone.WaitFor("MainPage");
                // The sign-out reaches the server after the page has changed, so the test pumps
                // until the session has no customer.
                phone.Host.PumpUntil(() => !phone.SignedIn);
                Assert.False(phone.SignedIn);
            }
        }
    }
}
