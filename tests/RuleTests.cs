/*
 * Checks, without starting the app, the amount format rules for other currencies and for yen. It
 * also checks how result and detail objects format yen amounts and interest rates for display, and
 * how the deposit period converter maps codes to text.
 */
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
        /// <summary>
        /// The two patterns differ. Other currencies take up to two decimals and up to eleven
        /// digits. Yen takes whole numbers only and refuses a bare 0, though 0100 passes.
        /// </summary>
        [Theory]
        [InlineData("0", true, false)]
        [InlineData("0100", true, true)]
        [InlineData("12.34", true, false)]
        [InlineData("12.345", false, false)]
        [InlineData("12345678901", true, true)]
        [InlineData("123456789012", false, false)]
        public void MoneyRulesForOtherCurrenciesAndYen(string amount, bool other, bool yen)
        {
            Assert.Equal(other, Check.checkMoneyString(amount, Check.canInputZeroMoney));
            Assert.Equal(yen, Check.checkMoneyString(amount, Check.japanAmountRegEx));
        }

        [Fact]
        public void DisplayAmountsDropDecimalsForYenOnly()
        {
            Assert.Equal("3.5000%", new AccountDetaiList { currencyCode = "027", interestRate = "3.5" }.InterestRate);
            RLResult result = new RLResult { currency = "027", amount = "-1234.00", commissionCharge = "-" };
            // The yen amount loses its sign and its decimals but keeps its grouping, and a
            // commission given as a dash becomes null.
            Assert.Equal("1,234", result.Amount);
            Assert.Null(result.CommissionCharge);
            Assert.Equal("20", new TList { currency = "027", amount = "-20.00" }.Amount);
        }

        [Theory]
        [InlineData("1", "1天通知存款")]
        [InlineData("00", "不固定期限")]
        [InlineData("99", "99")]
        [InlineData(null, null)]
        public void DepositPeriodCodes(string code, string text)
        {
            // A code with no text, like 99, comes back unchanged, and null stays null.
            Assert.Equal(text, new cdPeriodTpye().Convert(code, typeof(string), null, null));
        }
    }
}
