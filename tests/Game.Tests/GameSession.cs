using System;
using System.IO;
using System.Reflection;
using System.Text;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One run of the game for a test: a fresh data folder (or a given one, to start the game again),
/// the game started through the player stand-in, and everything the game printed kept.
/// </summary>
public sealed class GameSession : IDisposable
{
    readonly StringWriter _log = new StringWriter();
    readonly TextWriter _oldOut = Console.Out;
    readonly TextWriter _oldError = Console.Error;
    int _logRead;

    public readonly PlayerSession Player = new PlayerSession();
    public readonly string DataPath;

    public GameSession(string dataPath = null, string onlineParams = null)
    {
        DataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "fenvanix-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(DataPath);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", DataPath);
        Environment.SetEnvironmentVariable("MAGICSDK_ONLINE_PARAMS", onlineParams);
        // A new process would start with no player data in memory.
        typeof(Singleton<PlayerInfoData>).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        TextWriter log = TextWriter.Synchronized(_log);
        Console.SetOut(log);
        Console.SetError(log);
        Player.Start();
    }

    /// <summary>
    /// Runs the player's commands in turn; returns what they printed.
    /// </summary>
    public string Do(params string[] commands)
    {
        StringBuilder printed = new StringBuilder();
        foreach (string command in commands)
        {
            printed.Append(Player.Execute(command));
        }
        return printed.ToString();
    }

    public string Show()
    {
        return Player.Execute("show");
    }

    /// <summary>
    /// The screen's lines of the first object named name and of everything shown under it.
    /// </summary>
    public static string Node(string screen, string name)
    {
        string[] lines = screen.Split('\n');
        int start = Array.FindIndex(lines, l => l.Trim() == name || l.Trim().StartsWith(name + " "));
        if (start < 0)
        {
            return "";
        }
        int indent = lines[start].Length - lines[start].TrimStart().Length;
        int end = start + 1;
        while (end < lines.Length && lines[end].Length - lines[end].TrimStart().Length > indent)
        {
            end++;
        }
        return string.Join("\n", lines, start, end - start);
    }

    /// <summary>
    /// A line of the line game drawn as a person would: the mouse over the first cell, down, over
    /// each next cell (named row-column), and up when asked.
    /// </summary>
    public void DrawLine(string[] cells, bool release = true)
    {
        foreach (string cell in cells)
        {
            Assert.Equal("", Do("over " + cell));
            if (cell == cells[0])
            {
                Do("down");
            }
        }
        if (release)
        {
            Do("up");
        }
    }

    /// <summary>
    /// From the main screen: Play, Easy, the first tile (the guide level 10001), and its guided
    /// pipes pressed in turn, which clears it.
    /// </summary>
    public void PassGuideLevel()
    {
        Do("wait 1", "click Button_play", "wait 1", "click diffculty_component_easy", "wait 1",
            "click level_component_easy", "wait 2",
            "click pipe_item_1_0", "wait 0.6", "click pipe_item_2_0", "wait 0.6", "click pipe_item_2_1", "wait 1.1");
    }

    /// <summary>
    /// On Easy level 2 (10002): its path turned into place, a press turning a pipe by -90, which
    /// clears it.
    /// </summary>
    public void SolveEasyLevel2()
    {
        foreach (string item in new[] { "1_0", "1_0", "1_0", "1_1", "1_2", "1_2", "1_2", "2_2", "3_2", "3_2", "3_2" })
        {
            Do("click pipe_item_" + item, "wait 0.6");
        }
        Do("wait 0.5");
    }

    /// <summary>
    /// A private field of the game's object.
    /// </summary>
    public static object Field(object owner, string name)
    {
        return owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
    }

    /// <summary>
    /// How many entries a private field of the game holds: a collection's count, or an event's handlers.
    /// </summary>
    public static int Held(object owner, string name)
    {
        object value = Field(owner, name);
        return value is Delegate handlers ? handlers.GetInvocationList().Length : ((System.Collections.ICollection)value).Count;
    }

    /// <summary>
    /// What the game logged since the last call.
    /// </summary>
    public string NewLog()
    {
        string all = _log.ToString();
        string news = all.Substring(_logRead);
        _logRead = all.Length;
        return news;
    }

    public void Dispose()
    {
        Player.Execute("quit");
        Console.SetOut(_oldOut);
        Console.SetError(_oldError);
    }
}
