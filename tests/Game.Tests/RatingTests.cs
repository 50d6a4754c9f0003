/*
 * Checks the ad, rate-board and rate-panel rules by running a scripted game session against a
 * temporary params file. Each test writes option text to the file and sets the singleton player
 * record's play count and rated flag. It then calls a gate directly, or plays levels, and reads
 * the session's new log lines and screen dump. The file is rewritten between assertions within one
 * session and results change with it, so the gates are read at call time and no restart is needed.
 */
using System;
using System.Linq;
using System.IO;
using FenvaNix;
using UnityEngine;
using Xunit;

/// <summary>
/// The ad and rating rules read from the online params, the rate panel, its thanks panel
/// and the feedback mail.
/// </summary>
public class RatingTests
{
    /// <summary>
    /// A tab separates each section name from its braced entries; here the rate board is due at
    /// play 2 in layout 1, and banners and interstitials start from play 1.
    /// </summary>
    const string BannerInterstitialRateParams = "in_app_opts\t{rate_pop=2}{rate_pop_type=1}\n"
        + "in_app_ad_opts\t{banner_start=1}{ad_banner=1}{interstitial_start=1}{ad_interstitial=2}\n";

    static string ParamsFile(string text)
    {
        // A fresh GUID in the name means no two tests write the same file.
        string path = Path.Combine(Path.GetTempPath(), "fenvanix-params-" + Guid.NewGuid().ToString("N") + ".txt");
        File.WriteAllText(path, text);
        return path;
    }

    static string PlayAndPassLevelOne(GameSession game)
    {
        // The trailing wait lets the pass handling run before the new log lines are collected.
        game.PassGuideLevel();
        game.Do("wait 1");
        return game.NewLog();
    }

    static string PlayAndPassLevelTwo(GameSession game)
    {
        // Clicks next from level one's pass, waits for level two to load, solves it, then waits
        // for its pass handling.
        game.Do("click Button_next", "wait 2");
        game.SolveEasyLevel2();
        game.Do("wait 0.5");
        return game.NewLog();
    }

    static void OpenRatePanel(GameSession game, EGameType type)
    {
        // The game type is passed to the panel and picks its logo, pipes_logo for Pipe and
        // lines_logo for Line as later checks show; the short wait lets the panel appear before
        // the screen is read.
        WEntry.instance.GetManager<UIManager>().OpenPanel<RatePanel>(false, p => ((RatePanel)p).OpenWithCheckCtrl(), type);
        game.Do("wait 0.2");
    }

    [Fact]
    public void ParseRule_ReadsBracedEntries_BlanksDropped_FirstMatchWins()
    {
        // Traced: "{ rate_pop =\t3 }" loses its blanks and tab and reads as rate_pop=3, which wins
        // over the later "{rate_pop=9}"; keys match case-sensitively, so "Rate_pop" finds nothing.
        string opts = "{ad_banner=1}{ rate_pop =\t3 }\n{rate_pop=9}{open=1";
        Assert.Equal("3", MagicSDKUtil.ParseUMengOnlineConfig(opts, "rate_pop"));
        Assert.Equal("1", MagicSDKUtil.ParseUMengOnlineConfig(opts, "ad_banner"));
        Assert.Equal("", MagicSDKUtil.ParseUMengOnlineConfig(opts, "Rate_pop"));
        // An entry without its closing brace is never read.
        Assert.Equal("", MagicSDKUtil.ParseUMengOnlineConfig(opts, "open"));
        // Empty option text yields the empty string rather than null.
        Assert.Equal("", MagicSDKUtil.ParseUMengOnlineConfig("", "rate_pop"));
    }

    [Fact]
    public void InterstitialGate_StartCount_RatedStart_AndInterval()
    {
        string file = ParamsFile("");
        using var game = new GameSession(null, file);
        game.Do("wait 1");
        PlayerInfoData player = Singleton<PlayerInfoData>.Instance;
        // Rewrites only the ad section, drops earlier log lines, calls the gate with the given
        // count and reports whether an interstitial was requested.
        bool Shown(string adOpts, int count)
        {
            File.WriteAllText(file, "in_app_ad_opts\t" + adOpts + "\n");
            game.NewLog();
            MagicSDKUtil.ShowInterstitial(count);
            return game.NewLog().Contains("MagicSdk.ShowInterstitial()");
        }

        player.PlayTimeTrack = 2;
        // A count of 2 is below a start of 3 and is refused; at 3 with interval 1 it passes.
        Assert.False(Shown("{interstitial_start=3}{ad_interstitial=1}", 2));
        player.PlayTimeTrack = 3;
        Assert.True(Shown("{interstitial_start=3}{ad_interstitial=1}", 3));
        // Without interstitial_start nothing is shown, even with an interval.
        Assert.False(Shown("{ad_interstitial=1}", 3));
        // No interval given: every second count.
        Assert.True(Shown("{interstitial_start=1}", 4));
        // Under the default interval, count 4 passes and count 5 does not.
        Assert.False(Shown("{interstitial_start=1}", 5));
        // An explicit interval of 0 blocks a count that passes by default.
        Assert.False(Shown("{interstitial_start=1}{ad_interstitial=0}", 4));
        // A "0" start lets them through only once the player rated.
        Assert.False(Shown("{interstitial_start=0}{ad_interstitial=1}", 3));
        player.HasRated = true;
        Assert.True(Shown("{interstitial_start=0}{ad_interstitial=1}", 3));
    }

    [Fact]
    public void BannerAndRateBoardGates()
    {
        string file = ParamsFile("");
        using var game = new GameSession(null, file);
        game.Do("wait 1");
        PlayerInfoData player = Singleton<PlayerInfoData>.Instance;
        string Banner(string adOpts)
        {
            File.WriteAllText(file, "in_app_ad_opts\t" + adOpts + "\n");
            game.NewLog();
            MagicSDKUtil.ShowBanner();
            string log = game.NewLog();
            // Reduces the log to three outcomes: show, hide when the gate is reached but ad_banner
            // is 0, and none when the start gate refuses.
            return log.Contains("MagicSdk.ShowBanner()") ? "show" : log.Contains("MagicSdk.HideBanner()") ? "hide" : "none";
        }

        player.PlayTimeTrack = 1;
        // Play count 1 is below banner_start 2, so neither show nor hide is called.
        Assert.Equal("none", Banner("{banner_start=2}{ad_banner=1}"));
        Assert.Equal("show", Banner("{banner_start=1}{ad_banner=1}"));
        // ad_banner=0 actively hides the banner instead of leaving it alone.
        Assert.Equal("hide", Banner("{banner_start=1}{ad_banner=0}"));
        // As with interstitials, a start of 0 holds banners back until the player has rated.
        Assert.Equal("none", Banner("{banner_start=0}{ad_banner=1}"));
        player.HasRated = true;
        Assert.Equal("show", Banner("{banner_start=0}{ad_banner=1}"));

        // The rate board is due only when the play count equals rate_pop; a missing type means layout 2.
        File.WriteAllText(file, "in_app_opts\t{rate_pop=2}\n");
        player.PlayTimeTrack = 2;
        Assert.True(MagicSDKUtil.NeedToShowRateBoard());
        // With rate_pop_type absent, the layout reads as 2.
        Assert.Equal(2, MagicSDKUtil.GetCurrentRateState());
        player.PlayTimeTrack = 3;
        // Count 3 is past rate_pop 2, and the board is not due again after its one count.
        Assert.False(MagicSDKUtil.NeedToShowRateBoard());
        File.WriteAllText(file, "in_app_opts\t{rate_pop=0}{rate_pop_type=1}\n");
        player.PlayTimeTrack = 0;
        // rate_pop 0 with count 0 is still not due, so a zero turns the board off.
        Assert.False(MagicSDKUtil.NeedToShowRateBoard());
        Assert.Equal(1, MagicSDKUtil.GetCurrentRateState());
    }

    [Fact]
    public void RatePanel_Buttons_IdeaMailsUs_NoThanksCloses_RateUsThanks_StarsInLayoutOne()
    {
        string file = ParamsFile("");
        using var game = new GameSession(null, file);
        game.Do("wait 1");
        PlayerInfoData player = Singleton<PlayerInfoData>.Instance;

        // Pipe in the default layout: title, pipes logo, a "Rate us" button and no star buttons.
        OpenRatePanel(game, EGameType.Pipe);
        string screen = game.Show();
        Assert.Contains("Text_title \"Having Fun?\"", screen);
        Assert.Contains("Img_title sprite=pipes_logo", screen);
        Assert.Contains("Button_rate_text \"Rate us\"", screen);
        Assert.DoesNotContain("Star_btn_0", screen);

        game.NewLog();
        game.Do("click Button_idea");
        string url = game.NewLog().Trim();
        const string prefix = "Application.OpenURL: mailto:feedback@support-desk.example?subject=";
        Assert.StartsWith(prefix, url);
        // Spaces must be percent-encoded, since a '+' anywhere in the URL fails.
        Assert.DoesNotContain("+", url);
        // The subject holds the game name, app version, device model and OS, each joined by " ,";
        // the body follows "&body=".
        string[] parts = url.Substring(prefix.Length).Split("&body=");
        Assert.Equal("Pipe Out! (" + Application.version + " ," + SystemInfo.deviceModel + " ," + SystemInfo.operatingSystem + ")",
            Uri.UnescapeDataString(parts[0]));
        Assert.Equal("Please write down your idea \r\n Thanks !", Uri.UnescapeDataString(parts[1]));
        // Sending an idea leaves the rate panel open.
        Assert.Contains("rate_panel", game.Show());

        // Button_thanks declines: both panels close and the rated flag stays false.
        game.Do("click Button_thanks");
        screen = game.Show();
        Assert.DoesNotContain("rate_panel", screen);
        Assert.DoesNotContain("rate_thanks_panel", screen);
        Assert.False(player.HasRated);

        OpenRatePanel(game, EGameType.Line);
        game.NewLog();
        // Rating marks the player rated and swaps the rate panel for the thanks panel, which
        // carries the Line logo.
        game.Do("click Button_rate", "wait 0.2");
        screen = game.Show();
        Assert.True(player.HasRated);
        // The store opens only on Android and iPhone.
        Assert.DoesNotContain("OpenURL", game.NewLog());
        Assert.DoesNotContain("rate_panel", screen);
        Assert.Contains("rate_thanks_panel", screen);
        Assert.Contains("Img_title sprite=lines_logo", screen);
        Assert.Contains("Text_title \"Thanks!\"", screen);
        game.Do("click Button_ok");
        Assert.DoesNotContain("rate_thanks_panel", game.Show());

        // Layout 1 holds the stars; a low star also counts as rated and thanks.
        File.WriteAllText(file, "in_app_opts\t{rate_pop_type=1}\n");
        player.HasRated = false;
        OpenRatePanel(game, EGameType.Pipe);
        screen = game.Show();
        // Layout 1 shows stars up to Star_btn_4 in place of the rate button.
        Assert.Contains("Star_btn_4", screen);
        Assert.DoesNotContain("Button_rate", screen);
        game.Do("click Star_btn_0", "wait 0.2");
        Assert.True(player.HasRated);
        Assert.Contains("rate_thanks_panel", game.Show());
    }

    [Fact]
    public void BannerEachLevel_InterstitialEverySecondPlay_RateOnSecondPass_RatedKept()
    {
        // Runs one save through two passes, then reopens it to check what was stored.
        string file = ParamsFile(BannerInterstitialRateParams);
        string dataPath;
        using (var game = new GameSession(null, file))
        {
            // The data path is kept so a second session can load the same save.
            dataPath = game.DataPath;
            // Pass one is play 1: a banner, no interstitial since 1 is not due, and no rate board.
            string log = PlayAndPassLevelOne(game);
            Assert.Contains("MagicSdk.ShowBanner()", log);
            Assert.DoesNotContain("MagicSdk.ShowInterstitial()", log);
            Assert.Contains("balance_panel", game.Show());
            Assert.DoesNotContain("rate_panel", game.Show());

            // Pass two is play 2: the interstitial is due, and the rate board opens in layout 1
            // over the balance panel.
            log = PlayAndPassLevelTwo(game);
            Assert.Contains("MagicSdk.ShowBanner()", log);
            Assert.Contains("MagicSdk.ShowInterstitial()", log);
            Assert.Contains("MagicSdk.finishLevel(level_2)", log);
            string screen = game.Show();
            Assert.Contains("balance_panel", screen);
            Assert.Contains("rate_panel", screen);
            Assert.Contains("Star_btn_4", screen);
            Assert.DoesNotContain("Button_rate", screen);

            game.Do("click Star_btn_4", "wait 0.2");
            screen = game.Show();
            Assert.DoesNotContain("rate_panel", screen);
            Assert.Contains("rate_thanks_panel", screen);
            Assert.Contains("Text_fun \"Thanks for your support!\"", screen);
        }

        // A new session on the same data path must read back the rated flag and the play count of
        // 2.
        using (var again = new GameSession(dataPath, file))
        {
            again.Do("wait 1");
            Assert.True(Singleton<PlayerInfoData>.Instance.HasRated);
            Assert.Equal(2, Singleton<PlayerInfoData>.Instance.PlayTimeTrack);
        }
    }

    [Fact]
    public void NoParamsFile_NoBannerNoInterstitialNoRatePanel()
    {
        // With no params file every option is empty, so no gate fires, yet the play count still
        // reaches 2.
        using var game = new GameSession();
        string log = PlayAndPassLevelOne(game) + PlayAndPassLevelTwo(game);
        Assert.Contains("MagicSdk.finishLevel(level_2)", log);
        Assert.DoesNotContain("MagicSdk.ShowBanner()", log);
        Assert.DoesNotContain("MagicSdk.ShowInterstitial()", log);
        Assert.DoesNotContain("rate_panel", game.Show());
        Assert.Equal(2, Singleton<PlayerInfoData>.Instance.PlayTimeTrack);
    }

    /// <summary>
    /// Draws each line of a 4x4 line level from end to end (cell i is row i/4, column i%4).
    /// </summary>
    static void DrawLines(GameSession game, params int[][] lines)
    {
        foreach (int[] line in lines)
        {
            // Turns each cell index into "row-column"; index 6 becomes "1-2".
            game.DrawLine(line.Select(i => i / 4 + "-" + i % 4).ToArray());
            // The short wait lets each stroke register before the next is drawn.
            game.Do("wait 0.3");
        }
        game.Do("wait 1");
    }

    [Fact]
    public void LinePass_OpensTheRateBoardWhenDue_ElseShowsTheInterstitial()
    {
        string file = ParamsFile("in_app_opts\t{rate_pop=1}\nin_app_ad_opts\t{interstitial_start=1}{ad_interstitial=1}\n");
        using var game = new GameSession(null, file);
        game.Do("wait 1");
        Singleton<PlayerInfoData>.Instance.PlayTimeTrack = 1;
        // Enters loading with the line scene loader and two level ids, then creates pass 10002
        // once loading succeeds; the play count preset to 1 matches rate_pop=1.
        WEntry.instance.gameMachine.Enter<WLoadingState>(new LoadingStateArgs(
            WEntry.instance.GetLogic<LineGamingSceneLoader>(), new object[] { WEntry.instance.GetLogic<LineGamingScene>(), 10001, 10002 },
            typeof(GamingState), null, ok => { if (ok) WEntry.instance.GetLogic<LineGamingScene>().CreatePass(10002); }));
        game.Do("wait 2");
        game.NewLog();

        // The four lines cover all sixteen cells, which completes the level.
        DrawLines(game, new[] { 0, 1, 2, 3 }, new[] { 4, 8, 12, 13 }, new[] { 5, 6, 7, 11 }, new[] { 9, 10, 14, 15 });
        string log = game.NewLog();
        string screen = game.Show();
        Assert.Contains("MagicSdk.finishLevel(level_2)", log);
        // At this pass the due rate board is shown and the interstitial is not, even though
        // interval 1 would allow it.
        Assert.DoesNotContain("MagicSdk.ShowInterstitial()", log);
        Assert.Contains("rate_panel", screen);
        // Searching from the rate panel's own entry keeps the logo check off sprites drawn earlier
        // on screen.
        Assert.Contains("Img_title sprite=lines_logo", screen.Substring(screen.IndexOf("  rate_panel")));

        // Next level: the restart counts a play (2), so the board is not due at its pass.
        game.Do("click Button_thanks", "click Button_next", "wait 1");
        game.NewLog();
        // A second set of four lines filling the grid completes the next level.
        DrawLines(game, new[] { 0, 4, 8, 12 }, new[] { 1, 2, 3, 7 }, new[] { 5, 6, 10, 9 }, new[] { 13, 14, 15, 11 });
        log = game.NewLog();
        Assert.Contains("MagicSdk.finishLevel(level_3)", log);
        // At play 2 the rate board is not due, so the interstitial, with interval 1, is shown
        // instead.
        Assert.Contains("MagicSdk.ShowInterstitial()", log);
        Assert.DoesNotContain("rate_panel", game.Show());
    }
}
