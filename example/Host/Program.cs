using System;
using System.IO;

// The start: does Unity's part headless, reading the typed commands of a player from standard input.
public static class Program
{
    public static void Main(string[] args)
    {
        int at = Array.IndexOf(args, "--data");
        string data = at >= 0 && at + 1 < args.Length ? args[at + 1]
            : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".penguin-runner");
        GameHost.Start(data);
        string line;
        while (!GameHost.Quitting && (line = Console.ReadLine()) != null)
            Console.Write(GameHost.Execute(line));
        GameHost.Execute("quit");
    }
}
