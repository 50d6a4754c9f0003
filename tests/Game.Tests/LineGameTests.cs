/*
 * Each test enters a level through Enter, draws with DrawLine over cells named row-column, and
 * reads the text of the show command. Cell cuts out one cell's lines, and LineColor and EndColor
 * pull colours from them. Colours are only ever compared with one another, never with fixed
 * values, so any palette passes. The log is checked for audio ids, the pass record and the SDK
 * level events, each read through NewLog since the previous check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using FenvaNix;
using Xunit;

/// <summary>
/// The line game through the player, from the difficulty list for Line: the guide level,
/// drawing, cutting and restoring, the pass and Next, undo, hint, restart and the ways back.
/// Easy 1 (10001) is 3x3 with the rows as lines; Medium 1 (20001) is 5x5 with lines
/// A 0-0..0-4,1-4  B 1-0..4-0,4-1  C 1-1,1-2,1-3,2-3,2-4,3-4,4-4  D 2-1,2-2,3-2,3-1  E 3-3,4-3,4-2.
/// </summary>
public class LineGameTests
{
    /// <summary>
    /// Medium 1's lines as a finger passes them, from one end to the other; the first and last cell
    /// of each are its ends. Together they cover all 25 cells: 6 + 5 + 7 + 4 + 3.
    /// </summary>
    static readonly string[] A = { "0-0", "0-1", "0-2", "0-3", "0-4", "1-4" };
    static readonly string[] B = { "1-0", "2-0", "3-0", "4-0", "4-1" };
    static readonly string[] C = { "1-1", "1-2", "1-3", "2-3", "2-4", "3-4", "4-4" };
    static readonly string[] D = { "2-1", "2-2", "3-2", "3-1" };
    static readonly string[] E = { "3-3", "4-3", "4-2" };

    /// Boots, opens the difficulty list for Line as a caller does, opens the group and its first tile.
    static GameSession Enter(string difficulty)
    {
        var game = new GameSession();
        game.Do("wait 1");
        // Opens the difficulty list for Line directly through the UI manager, then clicks the
        // difficulty's group and its first tile.
        WEntry.instance.GetManager<UIManager>().OpenPanel<DifficultyPanel>(false, null, EGameType.Line);
        game.Do("wait 0.5", "click diffculty_component_" + difficulty, "wait 1", "click level_component_" + difficulty, "wait 1");
        // Drops the boot and entry log, so each test's first NewLog starts at the level.
        game.NewLog();
        return game;
    }

    /// The cell's lines on the screen: its model and the enabled renderers under it.
    static string Cell(string screen, string cell)
    {
        string[] lines = screen.Split('\n');
        // Array.IndexOf needs the whole line to match, so only an unindented line holding just the
        // cell name counts; these are the same lines that ^\d-\d$ counts.
        int i = Array.IndexOf(lines, cell);
        if (i < 0) return "";
        // Keeps the cell's own line and the indented lines right after it; the next unindented
        // line, such as the following cell, ends it.
        return string.Join("\n", lines.Skip(i).TakeWhile((l, k) => k == 0 || l.StartsWith(" ")));
    }

    /// The colour of a cell's line pieces (its side pieces), or "" when no line runs through it.
    static string LineColor(string screen, string cell)
    {
        // Only side pieces count, so an end cell with no link gives "" even though its end dot is
        // coloured; the result keeps its color= prefix, matching EndColor's form so the two
        // compare directly.
        Match m = Regex.Match(Cell(screen, cell), @"(left|right|top|down) sprite=side (color=#\w+)");
        return m.Success ? m.Groups[2].Value : "";
    }

    static string EndColor(string screen, string cell)
    {
        // Gives "" for a cell that is no end, because the group of a failed match has an empty
        // value.
        return Regex.Match(Cell(screen, cell), @"big sprite=big (color=#\w+)").Groups[1].Value;
    }

    [Fact]
    public void GuideLevel_BuildsTheGridAndTheFingerShowsOnlyTheGuidedLine()
    {
        using var game = Enter("easy");
        string s = game.Show();
        Assert.Contains("Text_title \"Easy\"", s);
        Assert.Contains("Text_level \"1\"", s);
        // Nine cell lines for the 3x3 grid.
        Assert.Equal(9, Regex.Matches(s, @"^\d-\d$", RegexOptions.Multiline).Count);
        // each row's ends share a colour of their own; the middle column has none
        Assert.Equal(EndColor(s, "0-0"), EndColor(s, "0-2"));
        // The first cells of the three rows give three different non-empty colours.
        Assert.Equal(3, new[] { "0-0", "1-0", "2-0" }.Select(c => EndColor(s, c)).Where(c => c != "").Distinct().Count());
        Assert.DoesNotContain("big sprite", Cell(s, "1-1"));
        Assert.Contains("Image_finger sprite=finger", s);
        UnityEngine.Vector3 at = PlayerSession.FindObject("Image_finger").transform.position;
        game.Do("wait 1");
        // The finger is animated: its position one second later differs.
        Assert.NotEqual(at, PlayerSession.FindObject("Image_finger").transform.position);

        // Row 1 is not the guided line, so drawing 1-0 to 1-1 leaves 1-1 without a line.
        game.DrawLine(new[] { "1-0", "1-1" });
        Assert.Equal("", LineColor(game.Show(), "1-1"));

        // Held down over row 0's first link: the link takes the end's colour, the finger hides and
        // 0-1 shows no light yet.
        game.DrawLine(new[] { "0-0", "0-1" }, release: false);
        s = game.Show();
        Assert.Equal(EndColor(s, "0-0"), LineColor(s, "0-1"));
        // the link lights the sides that face each other: 0-0's right and 0-1's left
        Assert.Contains("right sprite=side", Cell(s, "0-0"));
        Assert.DoesNotContain("left sprite=side", Cell(s, "0-0"));
        Assert.Contains("left sprite=side", Cell(s, "0-1"));
        Assert.DoesNotContain("Image_finger sprite", s);
        Assert.DoesNotContain("light sprite", Cell(s, "0-1"));
        // Releasing brings the finger back and lights 0-1.
        game.Do("up");
        s = game.Show();
        Assert.Contains("Image_finger sprite=finger", s);
        Assert.Contains("light sprite", Cell(s, "0-1"));
    }

    [Fact]
    public void DrawingEveryLine_PassesTheLevel_AndNextBuildsLevelTwo()
    {
        using var game = Enter("easy");
        // Moving back from 0-2 to 0-1 while held shortens the line: 0-2 loses its colour and 0-1
        // shows the small sprite.
        game.DrawLine(new[] { "0-0", "0-1", "0-2", "0-1" }, release: false);
        string s = game.Show();
        Assert.Equal("", LineColor(s, "0-2"));
        Assert.Contains("small sprite=small", Cell(s, "0-1"));
        // Pressing at 0-1 and moving to 0-2 completes row 0.
        game.DrawLine(new[] { "0-1", "0-2" });
        game.DrawLine(new[] { "1-0", "1-1", "1-2" });
        // With two of the three rows done, no pass panel appears yet.
        Assert.DoesNotContain("balance_panel", game.Show());
        game.DrawLine(new[] { "2-0", "2-1", "2-2" });
        // Half a second after the last row the pass has run: the sounds, the record log, the
        // finish events for both level_10001 and level_1, and 20 exp.
        game.Do("wait 0.5");
        string log = game.NewLog();
        Assert.Contains("audio 10012", log);
        Assert.Contains("audio 10011", log);
        Assert.Contains("新增通关信息 Line diff Easy key 10001", log);
        Assert.Contains("MagicSdk.finishLevel(level_10001)", log);
        Assert.Contains("MagicSdk.finishLevel(level_1)", log);
        Assert.Equal(20, Singleton<PlayerInfoData>.Instance.exp);
        s = game.Show();
        Assert.Contains("Text_title \"Level Clear\"", s);
        Assert.Contains("Text_level \"Level-1\"", s);
        Assert.Contains("Img_title sprite=lines_logo", s);

        // Next builds level 2: 16 cells, a 4x4 grid, no guide finger, and a row 0 that draws
        // across all four cells.
        game.Do("click Button_next", "wait 1");
        s = game.Show();
        Assert.DoesNotContain("balance_panel", s);
        Assert.Contains("Text_level \"2\"", s);
        Assert.Equal(16, Regex.Matches(s, @"^\d-\d$", RegexOptions.Multiline).Count);
        Assert.DoesNotContain("Image_finger sprite", s);
        game.DrawLine(new[] { "0-0", "0-1", "0-2", "0-3" });
        Assert.Equal(EndColor(game.Show(), "0-0"), LineColor(game.Show(), "0-2"));
    }

    [Fact]
    public void PassingEasyOne_OpensTheTileOfLevelTwo()
    {
        using var game = Enter("easy");
        foreach (string row in new[] { "0", "1", "2" })
        {
            game.DrawLine(new[] { row + "-0", row + "-1", row + "-2" });
            game.Do("wait 0.5"); // the player's frames take their time on the clock
        }
        // The reported time must start with a digit from 1 to 9, which the waits between rows make
        // possible.
        Assert.Matches("关卡通过,耗时 [1-9]", game.NewLog());
        // Goes back out to the Line list to read the Easy group.
        game.Do("click Button_close", "wait 0.5", "click Button_back", "wait 1");
        string easy = GameSession.Node(game.Show(), "diffculty_component_easy");
        // Splitting before each tile line leaves the group's header at [0], tile 1 at [1] and tile
        // 2 at [2].
        string tile = Regex.Split(easy, "(?=\\n\\s*level_component_easy)")[2];
        Assert.Contains("Text_lable_open \"2\"", tile);
        Assert.Contains("NEW", tile);
    }

    [Fact]
    public void CrossingAnotherLine_CutsIt_BackingOffRestoresIt_ReleaseKeepsTheCut()
    {
        using var game = Enter("medium");
        game.DrawLine(A.Take(3).ToArray());
        // With A drawn from 0-0 to 0-2, C starts at its end 1-1 and moves up into 0-1, still held.
        game.DrawLine(new[] { "1-1", "0-1" }, release: false);
        string s = game.Show();
        // Entering 0-1 cuts A there: 0-1 takes C's colour and A's part beyond it, 0-2, goes blank.
        Assert.Equal(EndColor(s, "1-1"), LineColor(s, "0-1"));
        Assert.Equal("", LineColor(s, "0-2"));
        Assert.Contains("audio 10013", game.NewLog());

        // Backing off to 1-1 restores A in full.
        game.Do("over 1-1");
        s = game.Show();
        Assert.Equal(EndColor(s, "0-0"), LineColor(s, "0-1"));
        Assert.Equal(EndColor(s, "0-0"), LineColor(s, "0-2"));
        // Going over 0-1 again and releasing keeps the cut: 0-1 is C's, 0-2 is blank, and 0-0 has
        // no side piece left because its link to 0-1 is gone.
        game.Do("over 0-1");
        game.Do("up");
        s = game.Show();
        Assert.Equal(EndColor(s, "1-1"), LineColor(s, "0-1"));
        Assert.Equal("", LineColor(s, "0-2"));
        Assert.Equal("", LineColor(s, "0-0"));
    }

    [Fact]
    public void BackStepAndKeyH_TakeBackTheLastDrawnColours()
    {
        using var game = Enter("medium");
        game.DrawLine(A.Take(3).ToArray());
        game.DrawLine(E.Take(2).ToArray());
        // E was drawn last, so one back step removes E's 3-3 to 4-3 link and leaves A.
        game.Do("click Button_backStep");
        string s = game.Show();
        Assert.Equal("", LineColor(s, "4-3"));
        Assert.NotEqual("", LineColor(s, "0-1"));
        // Medium 1 is reported to the SDK as level_51.
        Assert.Contains("MagicSdk.onEvent(use_back, level_51)", game.NewLog());
        // Key H does the same as the back-step button, this time undoing A.
        game.Do("key H");
        Assert.Equal("", LineColor(game.Show(), "0-1"));
    }

    [Fact]
    public void Prompt_WithTwentyFiveCoins_CompletesOneLineAndTakesTheCoins()
    {
        using var game = Enter("medium");
        // With no coins the hint button starts disabled.
        Assert.Contains("Button_prompt (button, disabled)", game.Show());
        // The ad button gives the coins; the hint then fills line A, 0-1 through 0-4 in 0-0's
        // colour, and leaves C alone.
        game.Do("click Button_ad", "click Button_prompt");
        string s = game.Show();
        foreach (string cell in A.Skip(1).Take(4)) Assert.Equal(EndColor(s, "0-0"), LineColor(s, cell));
        Assert.Equal("", LineColor(s, "1-1"));
        // The hint spends every coin the ad gave, leaving 0, so the button is disabled again.
        Assert.Contains("Text_coin \"0\"", s);
        Assert.Contains("Button_prompt (button, disabled)", s);
        string log = game.NewLog();
        Assert.Contains("MagicSdk.onEvent(use_hint, level_51)", log);
        Assert.Contains("audio 10010", log);
    }

    [Fact]
    public void Prompt_ThatFinishesTheLevel_PassesItOnce()
    {
        using var game = Enter("medium");
        // With four lines drawn, the hint can only fill E, which finishes the level.
        foreach (string[] line in new[] { A, B, C, D }) game.DrawLine(line);
        game.Do("click Button_ad", "click Button_prompt", "wait 0.5");
        Assert.NotEqual("", LineColor(game.Show(), "4-2"));
        string log = game.NewLog();
        // Exactly one pass log and one finish event, so the pass does not run twice.
        Assert.Single(Regex.Matches(log, "关卡通过"));
        Assert.Single(Regex.Matches(log, @"MagicSdk\.finishLevel\(level_51\)"));
    }

    [Fact]
    public void MenuRestart_ClearsTheLines_AndHomeGoesToTheMainScreen()
    {
        using var game = Enter("medium");
        game.DrawLine(A.Take(3).ToArray());
        // Restart closes the option panel and wipes the drawn cells.
        game.Do("click Button_menu", "click Button_restart");
        string s = game.Show();
        Assert.DoesNotContain("option_panel", s);
        Assert.Equal("", LineColor(s, "0-1"));
        Assert.Contains("MagicSdk.onEvent(use_restart, level_51)", game.NewLog());
        // Home from the menu returns to the home panel and removes the line game panel.
        game.Do("click Button_menu", "click Button_home#2", "wait 1");
        s = game.Show();
        Assert.Contains("home_panel", s);
        Assert.DoesNotContain("line_gaming_panel", s);
    }

    [Fact]
    public void BackAndChoose_ReturnToTheLineListAtThatDifficulty()
    {
        using var game = Enter("medium");
        game.Do("click Button_back", "wait 1");
        string s = game.Show();
        Assert.Contains("Text_title \"Line\"", s);
        Assert.Contains("level_component_medium", s);
        // Leaving a level by Back is reported as a failed level.
        Assert.Contains("MagicSdk.failLevel(level_51)", game.NewLog());
        // Choose in the menu lands on the same list as Back.
        game.Do("click level_component_medium", "wait 1", "click Button_menu", "click Button_choose", "wait 1");
        s = game.Show();
        Assert.Contains("Text_title \"Line\"", s);
        Assert.Contains("level_component_medium", s);
        Assert.DoesNotContain("line_gaming_panel", s);
    }

    [Fact]
    public void JoinedEndsLeavingCellsEmpty_DoNotPass_UntilEveryCellIsCovered()
    {
        using var game = Enter("medium");
        foreach (string[] line in new[] { A, B, C, E }) game.DrawLine(line);
        // 2-1 and 3-1 are D's ends and next to each other, so this two-cell line joins them but
        // leaves 2-2 and 3-2 empty, and the level does not pass.
        game.DrawLine(new[] { "2-1", "3-1" });
        Assert.DoesNotContain("balance_panel", game.Show());
        // Redrawing D over all four of its cells covers the grid, and the level passes.
        game.DrawLine(D);
        Assert.Contains("Text_title \"Level Clear\"", game.Show());
    }

    [Fact]
    public void ALevelOfTwoRowsAndThreeColumns_PutsItsEndsInTheirCells_CentredAndFitted()
    {
        using var game = Enter("medium");
        // row2column (2, 3) gives 2 rows by 3 columns, and width2height is 1 to 1.
        var row = new LineLevelRowData { key = 20099, difficulty = (int)EDifficulty.Medium, index = 99, row2column = new UnityEngine.Vector2(2, 3), width2height = new UnityEngine.Vector2(1, 1) };
        // Lines list cell indices row by row: 0, 1, 2 is row 0 and 3, 4, 5 is row 1, so each row's
        // ends are its columns 0 and 2.
        row.lines.Add(new BaseIntList { list = { 0, 1, 2 } });
        row.lines.Add(new BaseIntList { list = { 3, 4, 5 } });
        // The row is added to the loaded sheet so that CreatePass can find key 20099.
        WEntry.instance.GetLogic<WSheetDataPool>().GetSheet<LineLevelSheetData>().key2RowDataDict.Add(row.key, row);
        LineGamingScene scene = WEntry.instance.GetLogic<LineGamingScene>();
        scene.CreatePass(row.key);
        game.Do("wait 1");
        string s = game.Show();
        // Six cells; row 1's ends, 1-0 and 1-2, share a colour that differs from row 0's.
        Assert.Equal(6, Regex.Matches(s, @"^\d-\d$", RegexOptions.Multiline).Count);
        Assert.NotEqual("", EndColor(s, "1-0"));
        Assert.Equal(EndColor(s, "1-0"), EndColor(s, "1-2"));
        Assert.NotEqual(EndColor(s, "0-0"), EndColor(s, "1-0"));
        // Cells are one unit apart and the grid is centred: with 3 columns and 2 rows, cell 0-0
        // sits at x -1 and y -0.5.
        Assert.Equal(new UnityEngine.Vector3(-1, -0.5f, 0), PlayerSession.FindObject("0-0").transform.position);
        // The camera fits the 3 columns: 3 / 0.5625 / 2 ≈ 2.667, and a view of 2 × 2.667 × 0.5625
        // is 3 units wide.
        Assert.Equal(3 / (720f / 1280f) / 2, scene.gamingCamera.camera.orthographicSize, 3);
    }

    [Fact]
    public void ALine_TakesNoDiagonalStep_NoOtherEnd_AndStopsAtItsOwnEnd()
    {
        using var game = Enter("medium");
        // From C's end 1-1: 2-2 is diagonal and 1-0 is B's end, so both are skipped and the line
        // goes on to 1-2, which is next to 1-1.
        game.DrawLine(new[] { "1-1", "2-2", "1-0", "1-2" });
        string s = game.Show();
        Assert.Equal("", LineColor(s, "2-2"));
        Assert.Equal("", LineColor(s, "1-0"));
        Assert.Equal(EndColor(s, "1-1"), LineColor(s, "1-2"));
        // E is drawn in full; moving past its end 4-2 into 3-2 adds nothing.
        game.DrawLine(new[] { "3-3", "4-3", "4-2", "3-2" });
        s = game.Show();
        Assert.Equal(EndColor(s, "3-3"), LineColor(s, "4-2"));
        Assert.Equal("", LineColor(s, "3-2"));
    }
}
