using Xunit;

public class CommonActionTests
{
    [Fact]
    public void RandomValueIncludesBothEnds()
    {
        bool sawMin = false, sawMax = false;
        for (int i = 0; i < 2000; ++i)
        {
            int v = CommonAction.RandomValue(0, 2);
            Assert.InRange(v, 0, 2);
            sawMin |= v == 0;
            sawMax |= v == 2;
        }
        Assert.True(sawMin && sawMax);
        Assert.Equal(4, CommonAction.RandomValue(4, 4));
        Assert.Equal(0, CommonAction.RandomValue(0, -1));   // empty range, as for an empty list
    }
}
