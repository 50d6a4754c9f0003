// The stand-in for the Unity player's entry point: runs the game from commands on standard input.
using System;

public static class Program
{
    public static void Main()
    {
        var session = new PlayerSession();
        session.Start();
        session.Run(Console.In, Console.Out);
    }
}
