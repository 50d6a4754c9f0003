/*
 * Drives the game through GameSession's scripted clicks and waits, then checks the text dump from
 * Show and the log from NewLog. It covers the stats tab, the settings tab, the difficulty list and
 * its level tiles. Expected level counts come from PipeKeys, which reads the pipe level sheet, so
 * the assertions follow the sheet when levels are added or removed. Progress is put in through
 * PlayerInfoData.UpdateLevelInfo between clicks, so passed levels are recorded directly rather
 * than played.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using FenvaNix;
using Xunit;

/// <summary>
/// The main menu's tabs, game stats, settings, the difficulty list and the level tiles.
/// </summary>
public class MainMenuTests
{
    /// The pipe level sheet's keys of one difficulty (its mode), in sheet order.
    static List<int> PipeKeys(EDifficulty diff)
    {
        // The sheet file is read as plain text, and only its "key":N,"mode":N pairs are looked at.
        string path = Path.Combine(UnityEngine.Application.streamingAssetsPath, "bundle_resources/assets/wxlsxassets/pipe_level.asset.bundle");
        // A key is counted only when "mode" follows it right after the comma; group 2 is compared
        // with the enum's integer value written as a string, and the keys keep their order in the
        // file.
        return Regex.Matches(File.ReadAllText(path), "\"key\":(\\d+),\"mode\":(\\d+)")
            .Where(m => m.Groups[2].Value == ((int)diff).ToString())
            .Select(m => int.Parse(m.Groups[1].Value)).ToList();
    }

    static int Count(string screen, string text)
    {
        // Escaping makes the text literal, so "(button)" matches the parentheses instead of
        // forming a group; matches don't overlap, so each tile line counts once.
        return Regex.Matches(screen, Regex.Escape(text)).Count;
    }

    static GameSession OpenDifficultyList()
    {
        var game = new GameSession();
        // The first second lets start-up finish before Play is clicked; the session is returned
        // undisposed, and each caller owns it through using.
        game.Do("wait 1", "click Button_play", "wait 0.2");
        return game;
    }

    [Fact]
    public void MedalTabShowsACardPerDifficultyWithLevels()
    {
        using var game = new GameSession();
        game.Do("wait 1", "click Toggle_medal", "wait 0.2");
        string screen = game.Show();

        Assert.Contains("Text_title \"Game Stats\"", screen);
        Assert.DoesNotContain("home_panel", screen);
        string easy = GameSession.Node(screen, "medal_component_easy");
        Assert.Contains("Text_level \"Easy\"", easy);
        Assert.Contains("Text_lab \"Levels Completed\"", easy);
        // With no level passed, the card reads 0 out of every Easy key in the sheet, an average of
        // 00:00 and the dark badge.
        Assert.Contains("Text_rate \"0/" + PipeKeys(EDifficulty.Easy).Count + "\"", easy);
        Assert.Contains("Text_lab \"Average Time\"", easy);
        Assert.Contains("Text_rate \"00:00\"", easy);
        Assert.Contains("Image_badge_dark", easy);
        Assert.DoesNotContain("Image_badge_light", easy);
        Assert.Contains("Text_rate \"0/" + PipeKeys(EDifficulty.Medium).Count + "\"", GameSession.Node(screen, "medal_component_medium"));
        Assert.DoesNotContain("medal_component_advanced", screen);
    }

    [Fact]
    public void SettingSwitchTurnsTheSoundOffAndOn()
    {
        using var game = new GameSession();
        game.Do("wait 1", "click Toggle_setting", "wait 0.2");
        string screen = game.Show();
        Assert.Contains("Text_title \"Settings\"", screen);
        Assert.Contains("Toggle_sound [on]", screen);
        Assert.Contains("Text_lable \"Sound On\"", screen);

        // Each click flips both the switch and its label; the three clicks leave the sound off for
        // the rest of the test.
        game.Do("click Toggle_sound");
        Assert.Contains("Text_lable \"Sound Off\"", game.Show());
        game.Do("click Toggle_sound");
        Assert.Contains("Text_lable \"Sound On\"", game.Show());
        game.Do("click Toggle_sound");
        // Back on the home tab and in again: the panel reads the kept volume.
        game.Do("click Toggle_home", "click Toggle_setting");
        Assert.Contains("Toggle_sound [off]", game.Show());

        // The next sound: turning a pipe of the first level.
        game.Do("click Toggle_home", "click Button_play", "click diffculty_component_easy", "wait 1", "click level_component_easy", "wait 2");
        string level = game.Show();
        // Only a pipe line ending in "(button)" matches, because disabled pipes read "(button,
        // disabled)"; group 1 is the item's name.
        string pipe = Regex.Match(level, "(pipe_item_\\d+_\\d+) \\(button\\)").Groups[1].Value;
        // Reading the log here drops the earlier lines, so the later NewLog holds what the pipe
        // turn logged; an audio line at volume 0 shows the switch reached the game's sound.
        game.NewLog();
        game.Do("click " + pipe, "wait 1");
        Assert.Matches("audio \\d+ volume 0\\b", game.NewLog());
    }

    [Fact]
    public void PlayShowsTheDifficultyListForPipe()
    {
        using var game = OpenDifficultyList();
        string screen = game.Show();

        Assert.DoesNotContain("home_panel", screen);
        Assert.DoesNotContain("toggle_panel", screen);
        Assert.Contains("Text_title \"Pipe\"", screen);
        string easy = GameSession.Node(screen, "diffculty_component_easy");
        Assert.Contains("Text_lable \"Easy\"", easy);
        // The group header shows progress as -passed/total-, here -0/N- with N the number of Easy
        // keys; there are no tiles until the group is opened.
        Assert.Contains("Text_lable_progress \"-0/" + PipeKeys(EDifficulty.Easy).Count + "-\"", easy);
        Assert.Contains("badge_dark", easy);
        Assert.DoesNotContain("badge_light", easy);
        Assert.DoesNotContain("level_component", screen);
        Assert.Contains("Text_lable_progress \"-0/" + PipeKeys(EDifficulty.Medium).Count + "-\"", GameSession.Node(screen, "diffculty_component_medium"));
        Assert.DoesNotContain("diffculty_component_advanced", screen);
        Assert.DoesNotContain("diffculty_component_expert", screen);
    }

    [Fact]
    public void EasyGroupListsItsTilesFirstNewOthersClosed()
    {
        using var game = OpenDifficultyList();
        game.Do("click diffculty_component_easy", "wait 1");
        string easy = GameSession.Node(game.Show(), "diffculty_component_easy");

        int count = PipeKeys(EDifficulty.Easy).Count;
        Assert.Equal(count, Count(easy, "level_component_easy (button)"));
        string first = GameSession.Node(easy, "level_component_easy");
        Assert.Contains("Text_lable_open \"1\"", first);
        Assert.Contains("Text \"NEW\"", first);
        // On an empty record exactly one tile is open and NEW, the first. The other N - 1 tiles
        // show the closed background, and tile 2 carries its number on the closed label.
        Assert.Equal(1, Count(easy, "Text_lable_open"));
        Assert.Equal(1, Count(easy, "NEW"));
        Assert.Equal(count - 1, Count(easy, "Image_bg_close"));
        Assert.Contains("Text_lable_close \"2\"", easy);
    }

    [Fact]
    public void ClosedTileDoesNothing()
    {
        using var game = OpenDifficultyList();
        game.Do("click diffculty_component_easy", "wait 1");
        string before = game.Show();
        game.NewLog();

        // "#2" picks the second tile on the screen, and that tile is closed, so the whole dump
        // after the wait must equal the one before.
        game.Do("click level_component_easy#2", "wait 1");

        Assert.Equal(before, game.Show());
        // The log line written when a level starts, the one PassedTileStartsItsLevel looks for,
        // must not appear.
        Assert.DoesNotContain("进入", game.NewLog());
    }

    [Fact]
    public void AnotherGroupFoldsTheFirst()
    {
        using var game = OpenDifficultyList();
        // Opening Medium while Easy is open folds Easy, and the longer wait covers the fold as
        // well as the scroll.
        game.Do("click diffculty_component_easy", "wait 1", "click diffculty_component_medium", "wait 1.5");
        string screen = game.Show();
        // the list is scrolled to put Medium at the top: 8 and Easy's folded height
        Assert.Equal(180, UnityEngine.GameObject.Find("Canvas").transform.Find("difficulty_panel/Scroll View/Viewport/Content").localPosition.y);

        Assert.DoesNotContain("level_component_easy", screen);
        Assert.Equal(PipeKeys(EDifficulty.Medium).Count, Count(screen, "level_component_medium (button)"));
    }

    [Fact]
    public void BackReturnsToTheMainScreen()
    {
        using var game = OpenDifficultyList();
        game.Do("click Button_back", "wait 0.2");
        string screen = game.Show();

        Assert.DoesNotContain("difficulty_panel", screen);
        Assert.Contains("Button_play", screen);
        Assert.Contains("Toggle_home [on]", screen);
    }

    [Fact]
    public void ClickingTheOpenGroupAgainFoldsIt()
    {
        using var game = OpenDifficultyList();
        game.Do("click diffculty_component_easy", "wait 1", "click diffculty_component_easy", "wait 1.5");

        Assert.DoesNotContain("level_component", game.Show());
    }

    [Fact]
    public void ReopenedListReusesItsTiles()
    {
        using var game = OpenDifficultyList();
        // After the list is left and opened again, Easy must still show one tile per key; old and
        // new tiles shown together would give 2N.
        game.Do("click diffculty_component_easy", "wait 1", "click Button_back", "click Button_play", "click diffculty_component_easy", "wait 1");

        Assert.Equal(PipeKeys(EDifficulty.Easy).Count, Count(game.Show(), "level_component_easy (button)"));
    }

    [Fact]
    public void PassedLevelMakesTheNextTileNewAndOpen()
    {
        using var game = new GameSession();
        game.Do("wait 1");
        List<int> keys = PipeKeys(EDifficulty.Easy);
        Singleton<PlayerInfoData>.Instance.UpdateLevelInfo(EGameType.Pipe, EDifficulty.Easy, keys[0], 75f);
        game.Do("click Button_play", "click diffculty_component_easy", "wait 1");
        string easy = GameSession.Node(game.Show(), "diffculty_component_easy");

        // One passed key makes the header read 1 passed; tiles 1 and 2 are then open, and only one
        // NEW is left.
        Assert.Contains("Text_lable_progress \"-1/" + keys.Count + "-\"", easy);
        Assert.Equal(2, Count(easy, "Text_lable_open"));
        Assert.Equal(1, Count(easy, "NEW"));
        // The lookahead splits just before each tile line without consuming it, so each piece
        // starts at one tile; Skip(1) drops the group header, leaving tiles[0] for level 1.
        string[] tiles = Regex.Split(easy, "(?=\\n\\s*level_component_easy)").Skip(1).ToArray();
        Assert.DoesNotContain("NEW", tiles[0]);
        Assert.Contains("Text_lable_open \"2\"", tiles[1]);
        Assert.Contains("NEW", tiles[1]);
        Assert.Contains("Text_lable_close \"3\"", tiles[2]);
    }

    [Fact]
    public void PassedTileStartsItsLevel()
    {
        using var game = new GameSession();
        game.Do("wait 1");
        List<int> keys = PipeKeys(EDifficulty.Medium);
        Singleton<PlayerInfoData>.Instance.UpdateLevelInfo(EGameType.Pipe, EDifficulty.Medium, keys[0], 30f);
        Singleton<PlayerInfoData>.Instance.UpdateLevelInfo(EGameType.Pipe, EDifficulty.Medium, keys[1], 30f);
        game.Do("click Button_play", "click diffculty_component_medium", "wait 1");
        Assert.DoesNotContain("NEW", game.Show());
        game.NewLog();

        // Tile #2 stands for the second Medium key in sheet order, so the start line names
        // keys[1], and the list is gone once the level is built.
        game.Do("click level_component_medium#2", "wait 2");

        Assert.Contains("进入 Pipe 游戏的 Medium 难度的 " + keys[1] + " 关", game.NewLog());
        Assert.DoesNotContain("difficulty_panel", game.Show());
    }

    [Fact]
    public void CardRefreshesWhenALevelIsPassedAndLightsWhenAllAreDone()
    {
        using var game = new GameSession();
        // The stats tab stays open while levels are recorded, so the later dumps show the card
        // updating without another click.
        game.Do("wait 1", "click Toggle_medal", "wait 0.2");
        List<int> keys = PipeKeys(EDifficulty.Easy);

        Singleton<PlayerInfoData>.Instance.UpdateLevelInfo(EGameType.Pipe, EDifficulty.Easy, keys[0], 30f);
        Singleton<PlayerInfoData>.Instance.UpdateLevelInfo(EGameType.Pipe, EDifficulty.Easy, keys[1], 100f);
        string easy = GameSession.Node(game.Show(), "medal_component_easy");
        Assert.Contains("Text_rate \"2/" + keys.Count + "\"", easy);
        // Two times average to (30 + 100) / 2 = 65 seconds, shown as 1:05.
        Assert.Contains("Text_rate \"1:05\"", easy);
        Assert.Contains("Image_badge_dark", easy);

        foreach (int key in keys.Skip(2))
        {
            Singleton<PlayerInfoData>.Instance.UpdateLevelInfo(EGameType.Pipe, EDifficulty.Easy, key, 65f);
        }
        easy = GameSession.Node(game.Show(), "medal_component_easy");
        Assert.Contains("Text_rate \"" + keys.Count + "/" + keys.Count + "\"", easy);
        // With every Easy key passed, Easy's badge turns light, while Medium's card keeps the dark
        // one.
        Assert.Contains("Image_badge_light", easy);
        Assert.DoesNotContain("Image_badge_dark", easy);
        Assert.Contains("Image_badge_dark", GameSession.Node(game.Show(), "medal_component_medium"));
    }
}
