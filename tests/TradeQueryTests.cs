/*
 * Opens the transaction detail query from the home menu and checks its default date range, its
 * currency pickers, the date range rules and the paging of the record list. Records arrive from
 * the server in pages of ten. A paging button that cannot be used throws when tapped, and the
 * tests assert that directly.
 */
using System;
using Xunit;

namespace RALTAVIO.Tests
{
    /// <summary>
    /// Transaction query: dates, currency pickers, paged records.
    /// </summary>
    public class TradeQueryTests
    {
        /// <summary>
        /// Item 1 of the account menu opens the trade page, and item 0 there opens the detail
        /// query; callers dispose the returned phone.
        /// </summary>
        private static Phone OpenQuery()
        {
            Phone phone = new Phone().Start();
            phone.Home();
            phone.OpenItem("zhgl", 1, "TradePage");
            phone.OpenItem("jyxq", 0, "TradeDetailPage");
            return phone;
        }

        [Fact]
        public void RecordsComeTenAPageForwardAndBack()
        {
            using (Phone phone = OpenQuery())
            {
                // The default range spans one week.
                Assert.Equal("2026-12-06", phone.Text("start"));
                Assert.Equal("2026-12-13", phone.Text("end"));
                Assert.Equal(new[] { "人民币元", "美元", "日元" }, phone.Items("CcurrencyCode"));
                phone.Host.Tap("查询");
                phone.WaitFor("TradeListPage");
                // Twelve records in all: ten on the first page and the last two on the second.
                Assert.Equal(10, phone.Items("jyxq").Count);
                Assert.Equal("2026/12/13 工资 001 8,000.00 50,000.00", phone.Items("jyxq")[0]);
                Assert.Throws<InvalidOperationException>(() => phone.Host.Tap("上一页"));
                phone.Host.Tap("下一页");
                phone.Host.PumpUntil(() => phone.Items("jyxq").Count == 2);
                Assert.Equal(new[] { "2026/12/07 消费 001 99.90 43,537.95", "2026/12/06 缴费 001 150.00 43,637.85" }, phone.Items("jyxq"));
                Assert.Throws<InvalidOperationException>(() => phone.Host.Tap("下一页"));
                phone.Host.Tap("上一页");
                phone.Host.PumpUntil(() => phone.Items("jyxq").Count == 10);
                Assert.Equal(10, phone.Items("jyxq").Count);
            }
        }

        [Fact]
        public void ForeignCurrencyAsksCashOrRemit()
        {
            using (Phone phone = OpenQuery())
            {
                // The cash-or-remit picker stays disabled for the first currency and is enabled
                // once a foreign currency is picked.
                Assert.False(PhoneStandIn.PhoneHost.CanUse(phone.Host.Find("CcashRemit")));
                phone.Host.Pick("CcurrencyCode", 1);
                Assert.True(PhoneStandIn.PhoneHost.CanUse(phone.Host.Find("CcashRemit")));
                phone.Host.Pick("CcashRemit", 0);
                phone.Host.Tap("查询");
                phone.WaitFor("TradeListPage");
                // With the foreign currency and item 0 of cash-or-remit, one record in currency
                // 014 comes back.
                Assert.Equal(new[] { "2026/12/10 消费 014 100.00 900.00" }, phone.Items("jyxq"));
            }
        }

        /// <summary>
        /// A range of exactly three months by calendar day is allowed, but one day more is refused,
        /// and so is an end before the start. An allowed range with no records stays on the query
        /// page with a message.
        /// </summary>
        [Theory]
        [InlineData("2026-12-13", "2026-12-06", "查询交易的结束日期不能早于开始日期，请重新选择！")]
        [InlineData("2026-09-12", "2026-12-13", "查询的日期范围大于3个月，请重新输入！")]
        [InlineData("2025-11-20", "2026-02-21", "查询的日期范围大于3个月，请重新输入！")]
        [InlineData("2024-12-01", "2026-01-01", "查询的日期范围大于3个月，请重新输入！")]
        [InlineData("2026-09-13", "2026-12-13", null)]
        [InlineData("2025-11-20", "2026-02-20", "无交易记录")]
        public void DateRangeRules(string start, string end, string message)
        {
            using (Phone phone = OpenQuery())
            {
                phone.Host.Date("start", DateTime.Parse(start));
                phone.Host.Date("end", DateTime.Parse(end));
                // Earlier messages are cleared so that only the query's own message, or none, is
                // compared.
                phone.Host.Messages.Clear();
                phone.Host.Tap("查询");
                // The wait ends on either outcome: a message, or the list page with records
                // loaded.
                phone.Host.PumpUntil(() => phone.Host.Messages.Count > 0 || phone.Page == "TradeListPage" && phone.Items("jyxq").Count > 0);
                phone.Host.Pump();
                Assert.Equal(message, phone.LastMessage);
                Assert.Equal(message == null ? "TradeListPage" : "TradeDetailPage", phone.Page);
            }
        }
    }
}
