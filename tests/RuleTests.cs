using RALTAVIO.Controller;
using RALTAVIO.Object.AllChinaBankAccount;
using Xunit;

namespace RALTAVIO.Tests
{
    /// <summary>
    /// The rules the jobs rest on that need no running app.
    /// </summary>
    public class RuleTests
    {
        [Theory]
        [InlineData("13800000001", -6)]
        [InlineData("19900101", 2)]
        [InlineData("abc 12345", -4)]
        [InlineData("abc12", -4)]
        [InlineData("abcdef中文", 6)]
        [InlineData("!@#$%^&*", -5)]
        [InlineData("aaaaaaaa", 1)]
        [InlineData("cdefghij", 3)]
        [InlineData("34567890", 4)]
        [InlineData("00112233", 5)]
        [InlineData("11112222", 5)]
        [InlineData("a1b2c3d4", 0)]
        public void CheckSimplePasswdGivesEachCode(string password, int code)
        {
            Assert.Equal(code, Check.checkSimplePasswd(password, "110101199001011234", "13800000001"));
        }

        [Theory]
        [InlineData("0", true, false)]
        [InlineData("000", true, false)]
        [InlineData("0100", true, true)]
        [InlineData("12.34", true, false)]
        [InlineData("12.345", false, false)]
        [InlineData("12345678901", true, true)]
        [InlineData("123456789012", false, false)]
        [InlineData("1a", false, false)]
        public void MoneyRulesForOtherCurrenciesAndYen(string amount, bool other, bool yen)
        {
            Assert.Equal(other, Check.checkMoneyString(amount, Check.canInputZeroMoney));
            Assert.Equal(yen, Check.checkMoneyString(amount, Check.japanAmountRegEx));
        }

        [Fact]
        public void ParamsMembersTravelAsParams()
        {
            Object.login.ILogin login = new Object.login.ILogin();
            login.request[0]._x0070_arams.loginName = "zhangsan01";
            string json = jsonAnalysis.Serialize(login);
            Assert.Contains("\"params\":{", json);
            Assert.DoesNotContain("_x0070_", json);
            Assert.Equal("zhangsan01", jsonAnalysis.Deserialize<Object.login.ILogin>(json).request[0]._x0070_arams.loginName);
            Object.ModifyUserInfo.IModify modify = new Object.ModifyUserInfo.IModify();
            modify.request[0].@params.loginName = "newname01";
            Assert.Contains("\"params\":{\"loginName\":\"newname01\"", jsonAnalysis.Serialize(modify));
        }

        [Fact]
        public void DisplayAmountsDropDecimalsForYenOnly()
        {
            AccountDetaiList yenRow = new AccountDetaiList { currencyCode = "027", bookBalance = "1234", availableBalance = "1234.5", monthBalance = "-50", interestRate = "3.5" };
            Assert.Equal("1,234", yenRow.BookBalance);
            Assert.Equal("1,234.50", yenRow.AvailableBalance);
            Assert.Equal("50", yenRow.MonthBalance);
            Assert.Equal("3.5000%", yenRow.InterestRate);
            AccountDetaiList rmbRow = new AccountDetaiList { currencyCode = "001", bookBalance = "1234", interestRate = "3.5" };
            Assert.Equal("1,234.00", rmbRow.BookBalance);
            Assert.Equal("3.50%", rmbRow.InterestRate);
            Assert.Equal("", rmbRow.AvailableBalance);

            RLResult result = new RLResult { currency = "027", amount = "-1234.00", commissionCharge = "-", postage = "20" };
            Assert.Equal("1,234", result.Amount);
            Assert.Null(result.CommissionCharge);
            Assert.Equal("20", result.Postage);
            Assert.Equal("1,234.00", new RLResult { currency = "001", amount = "1234" }.Amount);

            Assert.Equal("20", new TList { currency = "027", amount = "-20.00" }.Amount);
            Assert.Equal("-1,500.00", new TList { currency = "001", balance = "-1500" }.Balance);

            Assert.Equal("1,234", new SLParams { currency = "027", amount = "1234" }.Amount);
            Assert.Equal("1,234.00", new SLParams { amount = "1234" }.Amount);
        }

        [Theory]
        [InlineData("1", "1天通知存款")]
        [InlineData("01", "1个月")]
        [InlineData("0", "无")]
        [InlineData("00", "不固定期限")]
        [InlineData("60", "5年")]
        [InlineData("99", "99")]
        [InlineData(null, null)]
        public void DepositPeriodCodes(string code, string text)
        {
            Assert.Equal(text, new cdPeriodTpye().Convert(code, typeof(string), null, null));
        }

        [Fact]
        public void PeriodOneOfTypeOneHundredTenShowsAsOneMonth()
        {
            Assert.Equal("01", new AccountDetaiList { type = "110", cdPeriod = "1" }.CdPeriod);
            Assert.Equal("1", new AccountDetaiList { type = "102", cdPeriod = "1" }.CdPeriod);
        }
    }
}
