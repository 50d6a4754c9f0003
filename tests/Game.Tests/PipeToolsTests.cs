/*
 * Opens Easy 2 with Easy 1 recorded as passed and works the tool buttons. It checks the screen
 * dump, the log and each pipe's rotation read from the scene. Angles is taken before and after
 * presses, undos or hints, and the results are compared pipe by pipe to tell turned, undone and
 * hint-set pipes apart. In these tests coins come from the video button, 25 a video, and the hint
 * spends them. The daily video count lives in PlayerPrefs, and one test carries it across two
 * sessions through the same data path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using FenvaNix;
using UnityEngine;
using Xunit;

/// <summary>
/// The pipe game's tools on Easy level 2: undo, hint, video reward, the option menu,
/// back and home.
/// </summary>
public class PipeToolsTests
{
    /// Starts the game, records level 1 as passed the way the game does, and opens Easy level 2.
    static GameSession OpenLevel2(string dataPath = null)
    {
        // DailyVideoCountRefillsOnALaterDay passes an earlier session's data path here, so the
        // values that session stored are read back.
        var game = new GameSession(dataPath);
        game.Do("wait 1");
        // Recording key 10001 with a time of 30 unlocks tile 2 before the list is opened.
        Singleton<PlayerInfoData>.Instance.UpdateLevelInfo(EGameType.Pipe, EDifficulty.Easy, 10001, 30f);
        game.Do("click Button_play", "wait 0.5", "click diffculty_component_easy", "wait 0.5",
            "click level_component_easy#2", "wait 1.5");
        return game;
    }

    /// The pipe items that can be turned (the normal pipes), in board order.
    static List<string> TurnableItems(string screen)
    {
        // "(button)" has to close right after "button", so disabled pipes such as the begin pipe
        // are left out.
        return Regex.Matches(screen, @"(pipe_item_\d+_\d+) \(button\)").Select(m => m.Groups[1].Value).ToList();
    }

    /// The pipe items whose box shows the hint mark.
    static List<string> HintedItems(string screen)
    {
        // .* stays on the item's own line, and the next line must be its box with the hint sprite.
        return Regex.Matches(screen, @"(pipe_item_\d+_\d+) .*\n\s+Image_box sprite=img_box_prompt")
            .Select(m => m.Groups[1].Value).ToList();
    }

    /// Each pipe's angle on the board (whole degrees, 0 to 359), by pipe name.
    static SortedDictionary<string, int> Angles()
    {
        var angles = new SortedDictionary<string, int>();
        Transform bg = PlayerSession.FindObject("BG").transform;
        for (int i = 0; i < bg.childCount; i++)
        {
            Transform item = bg.GetChild(i);
            for (int j = 0; j < item.childCount; j++)
            {
                Transform pipe = item.GetChild(j);
                if (pipe.name.StartsWith("pipe_"))
                {
                    // Rounding can give 360 (from 359.7), and % keeps a negative sign, so both are
                    // folded into 0 to 359; 360 becomes 0.
                    angles[pipe.name] = ((int)Math.Round(pipe.localEulerAngles.z) % 360 + 360) % 360;
                }
            }
        }
        return angles;
    }

    /// "pipe_corner_1_0" stands in "pipe_item_1_0".
    static string ItemOf(string pipeName)
    {
        // The row_column suffix at the end of the pipe name is reused; a name without one gives
        // plain "pipe_item_".
        Match m = Regex.Match(pipeName, @"_(\d+_\d+)$");
        return "pipe_item_" + m.Groups[1].Value;
    }

    [Fact]
    public void HintWithoutCoinsChangesNothing()
    {
        using var game = OpenLevel2();
        string before = game.Show();
        Assert.Contains("Text_title \"Easy\"", before);
        Assert.Contains("Text_level \"2\"", before);
        Assert.Contains("Text_coin \"0\"", before);
        // With zero coins the hint button is disabled, and clicking it must change neither the
        // screen nor play the hint sound.
        Assert.Contains("Button_prompt (button, disabled)", before);
        game.NewLog();

        game.Do("click Button_prompt", "wait 1");

        Assert.Equal(before, game.Show());
        Assert.DoesNotContain("audio 10010", game.NewLog());
    }

    [Fact]
    public void VideoGivesCoinsUntilTheDaysCountIsSpent()
    {
        using var game = OpenLevel2();
        game.NewLog();
        // A double tap is one video.
        game.Do("click Button_ad", "click Button_ad", "wait 1.1");
        string screen = game.Show();
        Assert.Single(Regex.Matches(game.NewLog(), Regex.Escape("MagicSdk.ShowVideo()")));
        Assert.Contains("Text_coin \"25\"", screen);
        // One video adds 25 coins, takes the count from 4 to 3 and enables the hint, whose price
        // badge reads 25.
        Assert.Contains("Image_video_text \"3\"", screen);
        Assert.Contains("Button_prompt (button)", screen);
        Assert.Contains("Image_prompt_tips_text \"25\"", screen);

        // Of the four more taps, the first three spend the count to 0 and raise the coins to 100
        // (4 × 25); the last finds the button disabled and adds nothing.
        game.Do("click Button_ad", "wait 1.1", "click Button_ad", "wait 1.1", "click Button_ad", "wait 1.1");
        game.Do("click Button_ad", "wait 1.1");
        screen = game.Show();
        Assert.Contains("Text_coin \"100\"", screen);
        // At 0 the button cannot be pressed and its count badge is hidden.
        Assert.Contains("Button_ad (button, disabled)", screen);
        Assert.DoesNotContain("Image_video_text", screen);
    }

    [Fact]
    public void HintTakesCoinsAndSetsPipesThatUndoSkips()
    {
        using var game = OpenLevel2();
        game.Do("click Button_ad", "wait 1.1");
        List<string> items = TurnableItems(game.Show());
        var start = Angles();
        // Every turnable pipe is turned once first, so the hint works on a board that is away from
        // its start.
        foreach (string item in items) game.Do("click " + item, "wait 0.6");
        var turned = Angles();
        game.NewLog();

        game.Do("click Button_prompt", "wait 1");
        string screen = game.Show();
        string log = game.NewLog();
        var hinted = HintedItems(screen);
        var afterHint = Angles();
        Assert.Contains("Text_coin \"0\"", screen);
        Assert.Contains("Button_prompt (button, disabled)", screen);
        // The hint sets a quarter of the turnable pipes by integer division, so 9 pipes give 2,
        // and it spends all 25 coins, which disables the button again.
        Assert.Equal(items.Count / 4, hinted.Count);
        Assert.Contains("audio 10010", log);
        Assert.Contains("MagicSdk.onEvent(use_hint, level_2)", log);
        foreach (string pipe in afterHint.Keys.Where(p => hinted.Contains(ItemOf(p))))
        {
            Assert.NotEqual(turned[pipe], afterHint[pipe]);
        }

        // One undo is clicked per press made. Pipes the hint didn't set go back to their start
        // angle, while hinted pipes keep the hint's angle because undo passes over them.
        foreach (string item in items) game.Do("click Button_backStep", "wait 0.6");
        var end = Angles();
        foreach (string pipe in end.Keys)
        {
            Assert.Equal(hinted.Contains(ItemOf(pipe)) ? afterHint[pipe] : start[pipe], end[pipe]);
        }
    }

    [Fact]
    public void TwoTurnsAndTwoUndosBringTheBoardBack()
    {
        using var game = OpenLevel2();
        string screen = game.Show();
        var start = Angles();
        // Two different pipes are turned and then undone, so the angles and the whole dump must
        // match the start, with one use_back event per undo.
        game.Do("click pipe_item_1_1", "wait 0.6", "click pipe_item_2_2", "wait 0.6");
        Assert.NotEqual(start, Angles());
        game.NewLog();

        game.Do("click Button_backStep", "wait 0.6", "click Button_backStep", "wait 1");

        Assert.Equal(start, Angles());
        Assert.Equal(screen, game.Show());
        Assert.Equal(2, Regex.Matches(game.NewLog(), Regex.Escape("MagicSdk.onEvent(use_back, level_2)")).Count);
    }

    [Fact]
    public void UndoWhileATurnIsRunningIsIgnored()
    {
        using var game = OpenLevel2();
        var start = Angles();
        // Undo is clicked with no wait while the turn runs; the pipe still ends one press on, at
        // start + 270 mod 360 (90 gives 0), so that undo did nothing.
        game.Do("click pipe_item_1_1", "click Button_backStep", "wait 1");
        Assert.Equal((start["pipe_straight_1_1"] + 270) % 360, Angles()["pipe_straight_1_1"]);
    }

    [Fact]
    public void MenuSoundSwitchSilencesThePipes()
    {
        using var game = OpenLevel2();
        game.Do("click Button_menu", "wait 0.3");
        string menu = GameSession.Node(game.Show(), "option_panel");
        Assert.Contains("Text_title \"Option\"", menu);
        Assert.Contains("Toggle_sound [on]", menu);
        Assert.Contains("Text_lable \"Sound On\"", menu);

        // Sound off in the option menu, leaving by Continue, gives the next turn volume 0; sound
        // on, leaving by Close, gives volume 1 again.
        game.Do("click Toggle_sound", "click Button_continue", "wait 0.3");
        Assert.DoesNotContain("option_panel", game.Show());
        game.NewLog();
        game.Do("click pipe_item_1_1", "wait 0.6");
        Assert.Contains("audio 10015 volume 0", game.NewLog());

        game.Do("click Button_menu", "wait 0.3");
        menu = GameSession.Node(game.Show(), "option_panel");
        Assert.Contains("Toggle_sound [off]", menu);
        Assert.Contains("Text_lable \"Sound Off\"", menu);
        game.Do("click Toggle_sound", "click Button_close", "wait 0.3");
        game.NewLog();
        game.Do("click pipe_item_1_1", "wait 0.6");
        Assert.Contains("audio 10015 volume 1", game.NewLog());
    }

    [Fact]
    public void MenuRestartReloadsTheLevel()
    {
        using var game = OpenLevel2();
        string screen = game.Show();
        game.Do("click pipe_item_1_1", "wait 0.6", "click Button_menu", "wait 0.3");
        game.NewLog();

        // Restart must log its event and a new start, make the dump equal the fresh one from
        // before the turn, and leave the scene holding one manager.
        game.Do("click Button_restart", "wait 1.5");

        string log = game.NewLog();
        Assert.Contains("MagicSdk.onEvent(use_restart, level_2)", log);
        Assert.Contains("MagicSdk.startLevel(level_2)", log);
        Assert.Equal(screen, game.Show());
        Assert.Equal(1, GameSession.Held(WEntry.instance.GetLogic<PipeGamingScene>(), "_mgrList"));
    }

    [Fact]
    public void ResetAfterTurningOnePipeTwiceBringsTheBoardBack()
    {
        using var game = OpenLevel2();
        var start = Angles();
        game.Do("click pipe_item_1_1", "wait 0.6", "click pipe_item_1_1", "wait 0.6");
        // OnResetLevel is called on the scene directly, without the menu, and must undo both turns
        // of 1_1.
        WEntry.instance.GetLogic<PipeGamingScene>().OnResetLevel();
        game.Do("wait 1");
        Assert.Equal(start, Angles());
    }

    [Fact]
    public void MenuChooseShowsTheListAtEasyAndHomeTheMainScreen()
    {
        using var game = OpenLevel2();
        game.Do("click Button_menu", "wait 0.3");
        game.NewLog();
        // Choose logs the level as failed and shows the list with Easy, the level's difficulty,
        // open and Medium folded.
        game.Do("click Button_choose", "wait 1.5");
        string screen = game.Show();
        Assert.Contains("MagicSdk.failLevel(level_2)", game.NewLog());
        Assert.DoesNotContain("pipe_gaming_panel", screen);
        Assert.Contains("level_component_easy", GameSession.Node(screen, "diffculty_component_easy"));
        Assert.DoesNotContain("level_component", GameSession.Node(screen, "diffculty_component_medium"));

        game.Do("click level_component_easy#2", "wait 1.5", "click Button_menu", "wait 0.3");
        Assert.Contains("Text_level \"2\"", game.Show());
        // The menu's Home; the bar's own Button_home comes first on the screen.
        game.Do("click Button_home#2", "wait 1.5");
        screen = game.Show();
        Assert.Contains("home_panel", screen);
        Assert.Contains("Text_play \"Play\"", screen);
        Assert.DoesNotContain("pipe_gaming_panel", screen);
        Assert.DoesNotContain("option_panel", screen);
        // The home panel made anew after the game listens to the player's data once, the old one not at all.
        Assert.Equal(1, GameSession.Held(Singleton<PlayerInfoData>.Instance, "onCoinChange"));
    }

    [Fact]
    public void BarBackReturnsToTheLevelsDifficultyAndHomeToTheMainScreen()
    {
        using var game = new GameSession();
        // A Medium level shows that Back opens the list at the level's own difficulty rather than
        // at Easy.
        game.Do("wait 1", "click Button_play", "wait 0.5", "click diffculty_component_medium", "wait 0.5",
            "click level_component_medium#1", "wait 1.5");
        Assert.Contains("Text_title \"Medium\"", game.Show());
        game.NewLog();

        game.Do("click Button_back", "wait 1.5");
        string screen = game.Show();
        Assert.Contains("MagicSdk.failLevel(level_51)", game.NewLog());
        Assert.Contains("level_component_medium", GameSession.Node(screen, "diffculty_component_medium"));
        Assert.DoesNotContain("level_component", GameSession.Node(screen, "diffculty_component_easy"));

        // Here Home is the bar's own button, the first Button_home on the screen.
        game.Do("click level_component_medium#1", "wait 1.5", "click Button_home", "wait 1.5");
        screen = game.Show();
        Assert.Contains("home_panel", screen);
        Assert.DoesNotContain("pipe_gaming_panel", screen);
    }

    /// The day's video count is refilled at the start once the stored next day is reached or the
    /// stored year is past; otherwise a spent count stays spent.
    [Theory]
    [InlineData(0, 0, true)]
    [InlineData(1, 0, false)]
    [InlineData(1, -1, true)]
    public void DailyVideoCountRefillsOnALaterDay(int dayOffset, int yearOffset, bool refilled)
    {
        // The first session writes the stored values; the second, opened on the same data path,
        // reads them when it starts.
        string dataPath;
        using (var first = new GameSession())
        {
            first.Do("wait 1");
            dataPath = first.DataPath;
            // The count is set to spent (0), and the refresh day and year are shifted per case.
            // (0,0) is today of this year, already reached, so the count is refilled. (1,0) is
            // tomorrow, so it stays 0. (1,-1) is tomorrow of last year, a year already past, so it
            // is refilled.
            PlayerPrefs.SetInt("WatchVideoCount", 0);
            PlayerPrefs.SetInt("NextRefreshShopAdDay", DateTime.Now.DayOfYear + dayOffset);
            PlayerPrefs.SetInt("NextRefreshShopAdYear", DateTime.Now.Year + yearOffset);
        }

        using var game = OpenLevel2(dataPath);
        string screen = game.Show();
        if (refilled)
        {
            Assert.Contains("Button_ad (button)", screen);
            // A refilled count reads 4, the same as on a first start.
            Assert.Contains("Image_video_text \"4\"", screen);
        }
        else
        {
            Assert.Contains("Button_ad (button, disabled)", screen);
            Assert.DoesNotContain("Image_video_text", screen);
        }
    }
}
