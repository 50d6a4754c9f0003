/*
 * Plays pipe levels by pressing board cells, then reads each pipe's flow colour from its line in
 * the screen dump and the MagicSdk calls from the log. Levels are reached either through the list
 * with OpenTile or through Next after the earlier Easy levels. Several tests chain Easy 1, 2 and 3
 * that way, so a change to one of those boards breaks the later tests too. Press waits after each
 * press so that each turn has ended before the next, and Turn compares angles that wrap at 360.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The pipe game through the player: the guide level, turning pipes, flows and their mixing,
/// level clear and the next level.
/// </summary>
public class PipeGameTests
{
    /// <summary>
    /// These are the colour attributes a pipe's line carries for each flow; Orange is what the Red
    /// and Yellow flows show once they mix.
    /// </summary>
    const string Red = "color=#E0051FFF";
    const string Yellow = "color=#FFFF00FF";
    const string Orange = "color=#F26B00FF";

    /// The line of the named object on the screen, or "" when it is not shown.
    static string Line(string screen, string name)
    {
        // A line counts only if, trimmed, it is the name or the name followed by a space, so
        // "pipe_item_1_1" never takes the line of "pipe_item_1_10"; returning "" makes a missing
        // object fail Contains instead of throwing.
        return screen.Split('\n').FirstOrDefault(l => l.Trim() == name || l.Trim().StartsWith(name + " ")) ?? "";
    }

    /// How far apart two angles are, in degrees (0 to 180).
    static float Turn(float a, float b)
    {
        // C#'s % keeps the sign of a - b, so 540 is added to make the value positive before the
        // second %. Turn(10, 350): -340 + 540 = 200, and 200 - 180 gives 20. Turn(-90, 270): -360
        // % 360 is 0, 540 % 360 = 180, giving 0.
        return Math.Abs(((a - b) % 360f + 540f) % 360f - 180f);
    }

    static void Press(GameSession game, string cell, int times = 1)
    {
        for (int i = 0; i < times; i++)
        {
            // The 0.6 seconds let each turn finish; a click while a turn is still running is a
            // separate case.
            game.Do("click pipe_item_" + cell, "wait 0.6");
        }
    }

    static void OpenTile(GameSession game, string difficulty, int tile)
    {
        // The tile number counts from 1 and is picked with "#" among that difficulty's tiles.
        game.Do("wait 1", "click Button_play", "wait 1", "click diffculty_component_" + difficulty, "wait 1",
            "click level_component_" + difficulty + "#" + tile, "wait 2");
    }

    [Fact]
    public void GuideLevel_FingerLeadsEachPress_AndClearsTheLevel()
    {
        using var game = new GameSession();
        OpenTile(game, "easy", 1);
        string screen = game.Show();
        // On the guide level only the finger's pipe can be pressed; the other pipes and the menu,
        // hint and undo buttons are disabled.
        Assert.Contains("Image_finger", GameSession.Node(screen, "pipe_item_1_0"));
        Assert.Contains("(button, disabled)", Line(screen, "pipe_item_2_0"));
        Assert.Contains("(button, disabled)", Line(screen, "Button_menu"));
        Assert.Contains("(button, disabled)", Line(screen, "Button_prompt"));
        Assert.Contains("(button, disabled)", Line(screen, "Button_backStep"));
        Assert.Contains("MagicSdk.startLevel(level_1)", game.NewLog());

        // A pipe the finger is not on does not turn.
        Press(game, "2_0");
        Assert.DoesNotContain("audio 10015", game.NewLog());

        Press(game, "1_0");
        screen = game.Show();
        // One press sends red through the first straight; the finger moves on to 2_0, and 1_0 is
        // locked.
        Assert.Contains(Red, Line(screen, "pipe_straight_1_0"));
        Assert.Contains("Image_finger", GameSession.Node(screen, "pipe_item_2_0"));
        Assert.Contains("(button, disabled)", Line(screen, "pipe_item_1_0"));
        Assert.DoesNotContain("balance_panel", screen);

        Press(game, "2_0");
        Press(game, "2_1");
        screen = game.Show();
        Assert.Contains(Red, Line(screen, "pipe_straight_2_1"));
        Assert.DoesNotContain("Image_finger", screen);
        string balance = GameSession.Node(screen, "balance_panel");
        Assert.Contains("\"Level Clear\"", balance);
        Assert.Contains("\"Level-1\"", balance);
        Assert.Contains("\"Easy\"", balance);
        Assert.Contains("value=0.60", balance); // 30 exp of the 50 to level 2
        Assert.Contains("MagicSdk.finishLevel(level_1)", game.NewLog());
    }

    [Fact]
    public void Next_LoadsLevel2_WherePressesTurnAndSolvingLevelsUp()
    {
        using var game = new GameSession();
        game.PassGuideLevel();
        game.Do("click Button_next", "wait 2");
        string screen = game.Show();
        Assert.Contains("\"2\"", Line(screen, "Text_level"));
        Assert.DoesNotContain("Image_finger", screen);
        Assert.DoesNotContain("balance_panel", screen);
        foreach (string cell in new[] { "1_0", "2_0", "3_1", "1_3", "2_3" })
        {
            Assert.Contains("(button)", Line(screen, "pipe_item_" + cell));
        }
        Assert.Contains("(button, disabled)", Line(screen, "pipe_item_0_0")); // the begin pipe stays

        // One press turns the corner by -90 degrees and four presses bring it back. The comparison
        // allows half a degree and uses Turn because the stored angle wraps: a start of 0 reads
        // 270 after one press.
        Transform corner = PlayerSession.FindObject("pipe_corner_2_0").transform;
        float start = corner.localEulerAngles.z;
        Press(game, "2_0");
        Assert.True(Turn(start - 90f, corner.localEulerAngles.z) < 0.5f);
        Press(game, "2_0", 3);
        Assert.True(Turn(start, corner.localEulerAngles.z) < 0.5f);

        game.NewLog();
        game.SolveEasyLevel2();
        screen = game.Show();
        Assert.Contains("\"Level-2\"", GameSession.Node(screen, "balance_panel"));
        // 30 + 30 exp passes the 50 of level 2: the level's award of 20 coins is added.
        Assert.Contains("\"2\"", Line(screen, "level_star_text"));
        Assert.Contains("\"20\"", Line(screen, "Text_coin"));
        Assert.Contains("MagicSdk.finishLevel(level_2)", game.NewLog());

        // After close and home, the main screen's pass count reads 2/5.
        game.Do("click Button_close", "wait 0.5", "click Button_home", "wait 2");
        Assert.Contains("\"2/5\"", Line(game.Show(), "Text_pass_level"));
    }

    [Fact]
    public void MixLevel_ClearsOnlyWhenTheTwoFlowsMeet()
    {
        using var game = new GameSession();
        game.PassGuideLevel();
        game.Do("click Button_next", "wait 2");
        game.SolveEasyLevel2();
        game.Do("click Button_next", "wait 2");

        // Red runs through the tee to the orange end pipe: not its colour, so no clear.
        Press(game, "1_0", 2);
        Press(game, "1_1");
        Press(game, "1_2");
        Press(game, "2_2");
        Press(game, "3_2", 3);
        Press(game, "1_3");
        string screen = game.Show();
        Assert.Contains(Red, Line(screen, "pipe_straight_2_2"));
        Assert.Contains(Yellow, Line(screen, "pipe_corner_1_3"));
        Assert.DoesNotContain("balance_panel", screen);

        // The yellow corner meets the tee: both flows become orange and reach the end.
        Press(game, "1_3");
        // The half-second wait lets the mixed flow spread before the colours are read.
        game.Do("wait 0.5");
        screen = game.Show();
        foreach (string pipe in new[] { "pipe_corner_1_0", "pipe_tee_1_2", "pipe_straight_2_2", "pipe_corner_1_3" })
        {
            Assert.Contains(Orange, Line(screen, pipe));
        }
        Assert.Contains("\"Level-3\"", GameSession.Node(screen, "balance_panel"));
    }

    [Fact]
    public void LoopOfPipes_IsFollowedOnce_AndTheLevelClears()
    {
        using var game = new GameSession();
        OpenTile(game, "medium", 1);
        // Close the loop begin - cross - corners - tee - cross, then lead it to the end.
        Press(game, "1_0");
        Press(game, "2_0");
        Press(game, "2_1", 2);
        string screen = game.Show();
        Assert.Contains(Red, Line(screen, "pipe_corner_2_0"));
        Assert.DoesNotContain("balance_panel", screen);

        Press(game, "3_1");
        game.Do("wait 0.5");
        screen = game.Show();
        Assert.Contains(Red, Line(screen, "pipe_corner_3_1"));
        Assert.Contains("\"Medium\"", GameSession.Node(screen, "balance_panel"));
        Assert.Contains("MagicSdk.finishLevel(level_51)", game.NewLog());
    }
    [Fact]
    public void Next_AfterTheLastLevelOfADifficultyInTheSheet_OpensTheNextDifficulty()
    {
        using var game = new GameSession();
        game.PassGuideLevel();
        game.Do("click Button_next", "wait 2");
        game.SolveEasyLevel2();
        game.Do("click Button_next", "wait 2");
        // These are the same presses that clear Easy 3 in MixLevel_ClearsOnlyWhenTheTwoFlowsMeet,
        // so the clear panel is up when Next is clicked.
        foreach (string cell in new[] { "1_0", "1_0", "1_1", "1_2", "2_2", "3_2", "3_2", "3_2", "1_3", "1_3" })
        {
            Press(game, cell);
        }
        game.NewLog();
        game.Do("wait 0.5", "click Button_next", "wait 2"); // Easy 3 is the sheet's last Easy level
        string screen = game.Show();
        // Next must open Medium 1 with red already in its begin pipe, and log no exception on the
        // way.
        Assert.Contains("\"Medium\"", Line(screen, "Text_title"));
        Assert.Contains("\"1\"", Line(screen, "Text_level"));
        Assert.Contains(Red, Line(screen, "pipe_begin_0_1"));
        Assert.DoesNotContain("Exception", game.NewLog());
    }

    [Fact]
    public void SuccessPanelNext_BuildsTheNextLevelInTheSameScene()
    {
        using var game = new GameSession();
        OpenTile(game, "medium", 1);
        // The success panel is opened straight through the UI manager without clearing the board,
        // and its Next must still build Medium 2 in the running scene.
        WEntry.instance.GetManager<FenvaNix.UIManager>().OpenPanel<FenvaNix.PipeSuccessPanel>();
        game.Do("wait 0.5");
        Assert.Contains("\"Supreme!\"", Line(game.Show(), "TitleText"));

        game.NewLog();
        game.Do("click ButtonNext", "wait 2");
        string screen = game.Show();
        Assert.Contains("\"2\"", Line(screen, "Text_level"));
        Assert.Contains("pipe_begin_0_4", screen);
        // Medium 2's pipes alone: Medium 1's were let go with its map.
        object cells = GameSession.Field(WEntry.instance.GetLogic<FenvaNix.PipeGamingScene>(), "_pipeCellMgr");
        // Field and Held read the scene's private pipe store; if Medium 1's pipes were still held,
        // both counts would be above 25.
        Assert.Equal(25, GameSession.Held(cells, "_sumPipeList"));
        Assert.Equal(25, GameSession.Held(cells, "_collider_Pipe_Dic"));
        string log = game.NewLog();
        Assert.Contains("成功进入关卡!!2level2", log);
        Assert.DoesNotContain("startLevel", log); // no loading state, so no new start
    }
}
