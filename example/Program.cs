using System;
using UnityEngine;

namespace Example
{
    // The host: starts the game at scene 0 and plays the commands read from standard input.
    public static class Program
    {
        public static void Main()
        {
            Host.Reset(Environment.GetEnvironmentVariable("GAME_DATA") ?? "data/");
            Scenes.Register();
            Host.Start();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (!Commands.Execute(line))
                {
                    return;
                }
            }
            Commands.Execute("quit");
        }
    }
}
