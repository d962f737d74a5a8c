using System;

/// <summary>
/// Starts the game at the main menu and reads typed commands from standard input.
/// Options: --touch (play by touch, without the table's controllers), --german, --no-music,
/// --prefs FILE (where PlayerPrefs are kept; louise.prefs in the working folder by default).
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        int prefs = Array.IndexOf(args, "--prefs");
        Host host = Host.Start(prefs >= 0 && prefs + 1 < args.Length ? args[prefs + 1] : "louise.prefs",
            touch: Array.IndexOf(args, "--touch") >= 0,
            german: Array.IndexOf(args, "--german") >= 0,
            noMusic: Array.IndexOf(args, "--no-music") >= 0);
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            string output = host.Do(line);
            if (output.Length > 0)
            {
                Console.WriteLine(output);
            }
        }
    }
}
