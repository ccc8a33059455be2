using System.Text.Json.Nodes;
using Xunit;

namespace RALTAVIO.Tests
{
    /// <summary>
    /// Accounts: the list, an account's rows, certificate deposits.
    /// </summary>
    public class AccountTests
    {
        [Fact]
        public void AccountListAndRowsOfEachCurrency()
        {
            using (Phone phone = new Phone().Start())
            {
                phone.Home();
                phone.OpenItem("zhgl", 0, "AccountPage");
                Assert.Equal(7, phone.Items("zhxq").Count);
                Assert.Equal("长城电子借记卡 6217000012345678 1001", phone.Items("zhxq")[0]);
                phone.OpenItem("zhxq", 0, "AccountDetailPage");
                Assert.Equal(new[] { "001 00 50,000.00 50,000.00", "014 01 900.00 900.00", "014 02 2,000.00 2,000.00", "027 02 300,000 300,000" }, phone.Items("zhxq"));
                phone.Server.Dispose();
                phone.Host.Back();
                phone.WaitFor("AccountPage");
                Assert.Equal(7, phone.Items("zhxq").Count);
            }
        }

        [Fact]
        public void DepositRowsShowTheirPeriod()
        {
            using (Phone phone = new Phone().Start())
            {
                phone.Home();
                phone.OpenItem("zhgl", 0, "AccountPage");
                phone.OpenItem("zhxq", 3, "AccountDetailPage");
                Assert.Equal(new[] { "001 0001 1年 20,000.00 3.25% 2027/03/01", "001 0002 1个月 5,000.00 1.10% 2027/01/05" }, phone.Items("zhxq"));
            }
        }

        [Fact]
        public void CertificateAccountListsItsCertificatesAndOneRow()
        {
            using (Phone phone = new Phone().Start())
            {
                phone.Home();
                phone.OpenItem("zhgl", 0, "AccountPage");
                phone.OpenItem("zhxq", 6, "AccountBANCSPage");
                Assert.Equal(new[] { "01/CD0101/30,000.00 CD0101", "02/CD0102/15,000.00 CD0102" }, phone.Items("zhxq"));
                phone.OpenItem("zhxq", 1, "AccountBANCSDetailPage");
                Assert.Equal(new[] { "02 CD0102 001 6个月 15,000.00 2.60% 1" }, phone.Items("zhxq"));
                Assert.Equal("601382170001111", phone.Text("zh"));
                phone.Host.Back();
                phone.WaitFor("AccountBANCSPage");
                Assert.Equal(2, phone.Items("zhxq").Count);
            }
        }

        [Fact]
        public void NoAccountOfTheAskedTypesGoesBack()
        {
            using (Phone phone = new Phone().Start())
            {
                phone.Home();
                phone.Customer("zhangsan01")["accounts"] = new JsonArray();
                phone.OpenItem("zhgl", 0, "HomePage");
                Assert.Contains("没有符合条件的账户可供选择，请联系客服热线", phone.Host.Messages);
            }
        }
    }
}
