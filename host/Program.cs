using System;

/// <summary>
/// The start: does Unity's part for the game. Filled in by the host issue.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Console.WriteLine("host: not yet able to start the game");
    }
}
