using Xunit;

public class MotionTweenerTests
{
    [Fact]
    public void EveryTypeStartsAtBeginAndEndsAtBeginPlusChange()
    {
        MotionTweener.Init();
        for (int type = 0; type <= 30; ++type)
        {
            Assert.Equal(30f, MotionTweener.TweenMotion(type, 0f, 30f, 30f, 2f), 4);
            Assert.Equal(60f, MotionTweener.TweenMotion(type, 1f, 30f, 30f, 2f), 4);
        }
    }

    [Fact]
    public void LinearIsProportional()
    {
        Assert.Equal(2.5f, MotionTweener.TweenMotion(0, 0.25f, 2f, 2f, 7f), 5);
        Assert.Equal(45f, MotionTweener.TweenMotion(18, 0.5f, 30f, 30f, 2f), 4);   // in-out is half way at the middle
    }
}
