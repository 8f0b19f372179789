using NGCore.Data;
using Xunit;

public class CurrencyTests
{
    [Fact]
    public void CurrencyCodesRoundTrip()
    {
        foreach (var type in new[] { CurrencyType.Gold, CurrencyType.Gems, CurrencyType.RealMoney })
            Assert.Equal(type, CurrencyTypeConverter.FromString(type.FromCurrencyType()));
    }

    [Fact]
    public void UnknownCurrencyCodeIsNone()
    {
        Assert.Equal(CurrencyType.None, CurrencyTypeConverter.FromString("XX"));
        Assert.Equal("", CurrencyType.None.FromCurrencyType());
    }
}
