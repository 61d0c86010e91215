/*
 * Checks NiceCurrencyFormat.GetValue: full digits below a split that the second argument can move,
 * and above it a suffix with decimals cut, not rounded, to two.
 */
using Xunit;

public class FormatTests
{
    [Fact]
    public void CurrencyPrintsInFullBelowTheSplitAndIsCutToTwoDecimalsAbove()
    {
        Assert.Equal("999", NiceCurrencyFormat.GetValue(999));
        Assert.Equal("1.5K", NiceCurrencyFormat.GetValue(1500));
        Assert.Equal("12345", NiceCurrencyFormat.GetValue(12345, 2));
        Assert.Equal("2.35M", NiceCurrencyFormat.GetValue(2_359_999));
        Assert.Equal("1M", NiceCurrencyFormat.GetValue(1_000_000, 2));
        Assert.Equal("18.44Qi", NiceCurrencyFormat.GetValue(ulong.MaxValue));
    }
}
