/*
 * Drives the app through sign-in, the home menu and the limit setup list to the limit page. It
 * checks what the page shows and what the server's customer record holds after each attempt to
 * change the transfer limit. A successful change is confirmed by a linked-account transfer above
 * the new limit. Each refused input must leave the page open and the stored amount unchanged.
 */
using System.Linq;
using Xunit;

namespace RALTAVIO.Tests
{
    /// <summary>
    /// Transfer limit setting.
    /// </summary>
    public class LimitTests
    {
        /// <summary>
        /// Returns the phone on the limit page only after the server reply has filled in the
        /// current-limit text, then pumps once more before handing it over; callers own the phone
        /// and must dispose it.
        /// </summary>
        private static Phone OpenLimit()
        {
            Phone phone = new Phone().Start();
            phone.Home();
            phone.OpenItem("grsz", 0, "LimitSetup");
            phone.OpenItem("listType", 0, "ReadLimit");
            phone.Host.PumpUntil(() => phone.Text("drxe").Length > 0);
            phone.Host.Pump();
            return phone;
        }

        /// <summary>
        /// Reads the stored amount of the customer's first limit row as a string, so comparisons
        /// use the server's own form, such as 1000 after a change or 50000.00 before.
        /// </summary>
        private static string Limit(Phone phone)
        {
            return (string)phone.Customer("zhangsan01")["limits"][0]["amount"];
        }

        [Fact]
        public void NewLimitIsSetAndTransfersAboveItAreRefused()
        {
            using (Phone phone = OpenLimit())
            {
                Assert.Equal("500,000.00", phone.Text("drzd"));
                Assert.Equal("50,000.00", phone.Text("drxe"));
                // 1000 is under the system maximum shown above, so the change is accepted and
                // stored.
                phone.Host.Type("SetLimit", "1000");
                phone.Host.Type("dtkl", "123456");
                phone.Host.Tap("确定");
                phone.WaitFor("LiModiResult");
                Assert.Equal("1,000.00元", phone.Text("textResult"));
                Assert.Equal("1000", Limit(phone));
                phone.Host.Back();
                phone.WaitFor("HomePage");
                phone.OpenItem("zhhk", 0, "AssociationAccount");
                phone.OpenItem("glzh", 0, "SetAssociationAccount");
                // 2000 is above the new limit of 1000, yet the amount form still leads to the
                // confirmation page; the server refuses the transfer only at the final confirm.
                phone.Host.Type("money", "2000");
                phone.Host.Tap("确定");
                phone.WaitFor("SureInformationPage");
                phone.Host.Tap("确定");
                phone.Host.PumpUntil(() => phone.Host.Messages.Count > 0);
                Assert.Equal("转账金额超过当日关联账户转账限额", phone.LastMessage);
            }
        }

        [Fact]
        public void WithoutALimitRowTheCoverGoesAndConfirmIsRefused()
        {
            using (Phone phone = new Phone().Start())
            {
                // With a different service id on the first limit row, the page finds no matching
                // limit. The loading cover is removed instead of waiting for data, and any new
                // amount is treated as over the maximum.
                phone.Customer("zhangsan01")["limits"][0]["serviceId"] = "PB099";
                phone.Home();
                phone.OpenItem("grsz", 0, "LimitSetup");
                phone.OpenItem("listType", 0, "ReadLimit");
                Assert.False(PhoneStandIn.PhoneHost.CanUse(phone.Host.Find("load")));
                phone.Host.Type("SetLimit", "1000");
                phone.Host.Type("dtkl", "123456");
                phone.Host.Tap("确定");
                Assert.Equal("新的交易限额不能超过系统最大值，请重新输入！", phone.LastMessage);
                Assert.Equal("ReadLimit", phone.Page);
            }
        }

        /// <summary>
        /// Each case fails a different check before anything is stored: empty amount, zero, empty
        /// one-time code, an amount grouped with a comma, an amount over the 500,000.00 maximum,
        /// and a wrong one-time code.
        /// </summary>
        [Theory]
        [InlineData("", "123456", "请输入新的交易限额！")]
        [InlineData("0", "123456", "交易限额不能设置为零，请重新输入！")]
        [InlineData("1000", "", "请输入动态口令！")]
        [InlineData("1,000", "123456", "您输入的金额格式不正确，请重新输入！")]
        [InlineData("600000", "123456", "新的交易限额不能超过系统最大值，请重新输入！")]
        [InlineData("1000", "654321", "动态口令错误，请重新输入")]
        public void LimitRules(string limit, string otp, string message)
        {
            using (Phone phone = OpenLimit())
            {
                phone.Host.Type("SetLimit", limit);
                phone.Host.Type("dtkl", otp);
                phone.Host.Tap("确定");
                phone.Host.PumpUntil(() => phone.Host.Messages.Count > 0);
                Assert.Equal(message, phone.LastMessage);
                Assert.Equal("ReadLimit", phone.Page);
                // The amount stays at its starting value in every case, so a refused attempt
                // leaves the record untouched.
                Assert.Equal("50000.00", Limit(phone));
            }
        }
    }
}
