/*
 * Checks that the first scene stays on StartVideo after 5.5 seconds and has moved to
 * StartSelectType, showing its paint button, by 6.5 seconds.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void FirstSceneSwitchesToModeSelectAfterSixSeconds()
    {
        using (Game g = new Game())
        {
            Assert.Contains("scene StartVideo", g.Show());
            g.Run("wait 5.5");
            Assert.Contains("scene StartVideo", g.Show());
            g.Run("wait 1");
            string screen = g.Show();
            Assert.Contains("scene StartSelectType", screen);
            Assert.Contains("m_BtnPaint", screen);
        }
    }
}
