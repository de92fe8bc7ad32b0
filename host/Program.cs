/*
 * Runs the game as a text console: an optional --platform value sets the reported platform, then
 * one Session takes each non-blank input line as a command and its answer is printed.
 */
using System;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Starts the game: builds and loads the scene, then plays it from commands on standard input.
    /// Option: --platform Android|IPhonePlayer|... sets the platform.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var option = Array.IndexOf(args, "--platform");
            if (option >= 0)
            {
                // The word after --platform is parsed as a RuntimePlatform name; if it is absent
                // or no such name, the exception ends Main before any session exists.
                Application.platform = Enum.Parse<RuntimePlatform>(args[option + 1]);
            }
            var session = new Session();
            Console.WriteLine(session.Show());
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length == 0)
                {
                    continue;
                }
                if (Console.IsInputRedirected)
                {
                    Console.WriteLine("> " + line);
                }
                try
                {
                    Console.WriteLine(session.Run(line));
                }
                catch (Exception e)
                {
                    Console.WriteLine("[exception] " + e);
                }
                // Run has already called Player.Quit for quit, so the loop just returns; only end
                // of input falls through to the Player.Quit below.
                if (line.Trim() == "quit")
                {
                    return;
                }
            }
            Player.Quit();
        }
    }
}
