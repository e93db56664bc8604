using Xunit;

public class BuildTests
{
    /// <summary>The kept copy of eTutorialBtn is the numbered one that tutorial data refers to.</summary>
    [Fact]
    public void TutorialButtonsKeepTheirFixedNumbers()
    {
        Assert.Equal(0, (int)eTutorialBtn.None);
        Assert.Equal(1, (int)eTutorialBtn.Summon);
    }
}
