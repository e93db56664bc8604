using System;

/// <summary>Stand-in for the game's server (filled in with the operations).</summary>
public static class Program
{
    public static int Main(string[] args)
    {
        Console.WriteLine("GameServer: no operations yet");
        return 0;
    }
}
