/*
 * Starts a fresh game and checks that the home screen shows level 1, zero exp and coins, the logo,
 * the labels, and pass counts of 0 out of the sheet's totals, then checks the startup log.
 */
using Xunit;

public class LaunchTests
{
    [Fact]
    public void StartShowsTheHomeScreenWithTheSheetsCounts()
    {
        using var game = new GameSession();
        // One second lets the boot finish before the screen is read.
        game.Do("wait 1");
        string screen = game.Show();
        string log = game.NewLog();

        Assert.Contains("Text_lv \"1\"", screen);
        Assert.Contains("Slider_exp value=0.00", screen);
        Assert.Contains("Text_coin \"0\"", screen);
        Assert.Contains("Image_game_name sprite=pipes_logo", screen);
        Assert.Contains("Text_play \"Play\"", screen);
        Assert.Contains("Text_more_game \"More Game\"", screen);
        // Five pipe levels in two difficulties in the pipe level sheet.
        Assert.Contains("Text_pass_level \"0/5\"", screen);
        Assert.Contains("Text_pass_diff \"0/2\"", screen);
        Assert.Contains("sheet loaded: Pipe_levelSheetData", log);
        Assert.Contains("audio 10001 volume 1", log);
        Assert.Contains("MagicSdk.HideBanner()", log);
    }
}
