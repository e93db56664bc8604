using System;

/// <summary>The start: runs the game's scenes headless (filled in with the scene table).</summary>
public static class Program
{
    public static int Main(string[] args)
    {
        Console.WriteLine("player: no scene table yet");
        return 0;
    }
}
