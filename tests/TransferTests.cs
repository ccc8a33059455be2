/*
 * Opens the linked-account transfer from the home menu and checks its account and currency choices
 * and its amount and remark rules. It also checks the confirmation page, the balance changes on
 * the server, a refusal over the balance, a submit that gets no reply, and the exit when fewer
 * than two accounts remain. Balances are read straight from the server's customer record, so each
 * test sees whether the money moved.
 */
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace RALTAVIO.Tests
{
    /// <summary>
    /// Linked-account transfer.
    /// </summary>
    public class TransferTests
    {
        /// <summary>
        /// The index selects which entry of the outgoing account list is opened; callers dispose
        /// the returned phone.
        /// </summary>
        private static Phone OpenTransfer(int account)
        {
            Phone phone = new Phone().Start();
            phone.Home();
            phone.OpenItem("zhhk", 0, "AssociationAccount");
            phone.OpenItem("glzh", account, "SetAssociationAccount");
            return phone;
        }

        private static string Balance(Phone phone, string accountId, string currency)
        {
            // Finds the account by id and then its row for the currency code, and returns the book
            // balance as stored; First throws if either one is absent.
            JsonObject account = phone.Customer("zhangsan01")["accounts"].AsArray().Select(a => a.AsObject()).First(a => (string)a["accountId"] == accountId);
            return (string)account["rows"].AsArray().First(r => (string)r["currencyCode"] == currency)["bookBalance"];
        }

        [Fact]
        public void TransferMovesTheMoneyAndShowsTheResult()
        {
            using (Phone phone = OpenTransfer(0))
            {
                Assert.Equal(new[] { "4563******4567", "我的一本通", "4367******9876" }, phone.Items("SelectAccount"));
                Assert.Equal(new[] { "人民币元", "美元现钞", "美元现汇", "日元现汇" }, phone.Items("CcurrencyCode"));
                // Item 1 is listed by name rather than by number; it receives the money, and its
                // masked number shows on the confirmation page.
                phone.Host.Pick("SelectAccount", 1);
                phone.Host.Type("money", "1000");
                phone.Host.Type("furInfo", "房租&水电");
                phone.Host.Tap("确定");
                phone.WaitFor("SureInformationPage");
                // Read in order: paying account, receiving account, currency, a dash for
                // cash-or-remit in this currency, the grouped amount, and the remark with its
                // ampersand kept.
                Assert.Equal(new[] { "6217******5678", "6013******2345", "人民币元", "-", "1,000.00", "房租&水电" },
                    new[] { "zczf", "zrzf", "bz", "chbz", "zzje", "bzxx" }.Select(phone.Text).ToArray());
                phone.Host.Tap("确定");
                phone.WaitFor("TradeSucceed");
                Assert.Contains("{Amount} (TextBlock): 1,000.00", phone.Host.Show());
                Assert.Contains("{toAccountNumber} (TextBlock): 6013821900012345", phone.Host.Show());
                Assert.Contains("{furInfo} (TextBlock): 房租&水电", phone.Host.Show());
                // 1000 moves from 1001, 50000.00 down to 49000.00, to 1003, 8000.00 up to 9000.00.
                Assert.Equal("49000.00", Balance(phone, "1001", "001"));
                Assert.Equal("9000.00", Balance(phone, "1003", "001"));
                lock (phone.ServerLog)
                {
                    // The log shows that the transfer opened a server conversation.
                    Assert.Contains("PSNCreatConversation /BII/PSNCreatConversation.do", phone.ServerLog);
                }
                phone.Host.Tap("确定");
                phone.WaitFor("HomePage");
            }
        }

        [Fact]
        public void AmountAndRemarkRules()
        {
            using (Phone phone = OpenTransfer(0))
            {
                phone.Host.Tap("确定");
                Assert.Equal("请输入交易金额！", phone.LastMessage);
                phone.Host.Type("money", "12a");
                phone.Host.Tap("确定");
                Assert.Equal("您输入的金额格式不正确,请重新输入！", phone.LastMessage);
                // The field trims input to two decimals as it is typed, so 1.234 reads back as
                // 1.23.
                phone.Host.Type("money", "1.234");
                Assert.Equal("1.23", phone.Text("money"));
                // Item 3 is yen. Switching currency clears the amount, and for yen the field then
                // drops a trailing point.
                phone.Host.Pick("CcurrencyCode", 3);
                Assert.Equal("", phone.Text("money"));
                phone.Host.Type("money", "12.");
                Assert.Equal("12", phone.Text("money"));
                // Zero is refused on confirm with the same format message as 12a.
                phone.Host.Type("money", "0");
                phone.Host.Tap("确定");
                Assert.Equal("您输入的金额格式不正确,请重新输入！", phone.LastMessage);
                // The remark field keeps only 60 of the 70 characters typed.
                phone.Host.Type("furInfo", new string('备', 70));
                Assert.Equal(60, phone.Text("furInfo").Length);
                phone.Host.Type("money", "3000");
                phone.Host.Tap("确定");
                phone.WaitFor("SureInformationPage");
                // The yen amount shows grouping with no decimals on the confirmation page.
                Assert.Equal("3,000", phone.Text("zzje"));
                Assert.Equal("日元", phone.Text("bz"));
            }
        }

        [Fact]
        public void AmountOverTheBalanceIsRefused()
        {
            // Index 3 pays from account 1008, which holds 5000.00, so 20000 passes the phone's
            // checks and the server refuses it at submit.
            using (Phone phone = OpenTransfer(3))
            {
                phone.Host.Type("money", "20000");
                phone.Host.Tap("确定");
                phone.WaitFor("SureInformationPage");
                phone.Host.Tap("确定");
                phone.Host.PumpUntil(() => phone.Host.Messages.Count > 0);
                Assert.Equal("转出账户余额不足", phone.LastMessage);
                Assert.Equal("SureInformationPage", phone.Page);
                Assert.Equal("5000.00", Balance(phone, "1008", "001"));
                // Going back and sending 100 shows the refusal left the transfer usable: 5000.00
                // less 100 is 4900.00.
                phone.Host.Back();
                phone.WaitFor("SetAssociationAccount");
                phone.Host.Type("money", "100");
                phone.Host.Tap("确定");
                phone.WaitFor("SureInformationPage");
                phone.Host.Tap("确定");
                phone.WaitFor("TradeSucceed");
                Assert.Equal("4900.00", Balance(phone, "1008", "001"));
            }
        }

        [Fact]
        public void SubmitWithNoAnswerTimesOutAndCanBeTappedAgain()
        {
            using (Phone phone = OpenTransfer(0))
            {
                // With the submit action listed in Hang, its reply does not arrive, so only the
                // app's own timeout ends the wait.
                phone.Server.Hang.Add("PsnTransLinkTransferSubmit");
                phone.Host.Type("money", "100");
                phone.Host.Tap("确定");
                phone.WaitFor("SureInformationPage");
                phone.Host.Tap("确定");
                // After the wait the timeout message is shown and the loading cover is gone, and
                // tapping confirm again must not throw.
                phone.Host.Wait(300);
                Assert.Equal("连接服务器超时", phone.LastMessage);
                Assert.False(PhoneStandIn.PhoneHost.CanUse(phone.Host.Find("load")));
                phone.Host.Tap("确定");
            }
        }

        [Fact]
        public void FewerThanTwoAccountsGoesBack()
        {
            using (Phone phone = new Phone().Start())
            {
                phone.Home();
                JsonArray accounts = phone.Customer("zhangsan01")["accounts"].AsArray();
                // The list is copied before the loop because the array is changed inside it; all
                // accounts but 1001 go after the home page is already open.
                foreach (JsonNode other in accounts.Where(a => (string)a["accountId"] != "1001").ToList())
                {
                    accounts.Remove(other);
                }
                // With one account left, the app shows the notice and stays on the home page
                // instead of opening the transfer.
                phone.OpenItem("zhhk", 0, "HomePage");
                Assert.Contains("关联账户转账至少需要两个以上的手机银行账户，您无法进行此交易！", phone.Host.Messages);
            }
        }
    }
}
