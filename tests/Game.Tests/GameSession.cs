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
