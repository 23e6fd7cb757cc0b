using Xunit;

public class SmokeTests
{
    [Fact]
    public void Launches()
    {
        Isolated.Run(() =>
        {
            using (var launch = new Launch())
            {
                launch.Run("click OnClickPlay");
                launch.TapObjects(3);
                Assert.Equal("0003", Launch.Canvas.ScoreText.text);
            }
        });
        Isolated.Run(() =>
        {
            using (var launch = new Launch())
            {
                Assert.Equal("0000", Launch.Canvas.ScoreText.text);
                launch.Run("click OnClickPlay");
                launch.TapObjects(2);
                Assert.Equal("0002", Launch.Canvas.ScoreText.text);
            }
        });
    }
}
