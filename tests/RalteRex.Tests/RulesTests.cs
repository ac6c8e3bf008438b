using Utility;
using Xunit;

namespace RalteRex.Tests;

public class RulesTests
{
    [Theory]
    [InlineData("0012345679", true)]   // remainder 2: control digit must be 11 - 2
    [InlineData("0012345678", false)]  // wrong control digit
    [InlineData("1111111111", false)]  // one repeated digit passes the sum but is refused
    [InlineData("001234567", false)]   // not ten digits
    [InlineData("0000000061", true)]   // remainder 1, below 2
    [InlineData("1234567890", false)]  // remainder 1, wrong control digit
    public void NationalCodeCheck(string code, bool valid)
    {
        Assert.Equal(valid, Util.CheckNationalCode(code));
    }

    [Fact]
    public void SignInSendsUpperHexSha1OfTrimmedPassword()
    {
        Assert.Equal("A94A8FE5CCB19BA61C4C0873D391E987982FBBD3", Hashing.GetSha1(" test "));
        Assert.Equal(string.Empty, Hashing.GetSha1("   "));
    }
}
