using Xunit;
public class SmokeTests : Play
{
    [Fact]
    public void Boots() { Boot(); Assert.True(Shown("SelectFillter")); }
}
