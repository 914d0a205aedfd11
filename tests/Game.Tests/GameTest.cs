using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in is one per process: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    // Each test: a fresh engine over a fresh data folder, the example's scenes, the commands a person types,
    // and what the console said; the folder and the settings are gone afterwards.
    public abstract class GameTest : IDisposable
    {
        static readonly string[] Settings = { "PLAY_GAMES_ACCOUNT", "PLAY_GAMES_CLOUD", "FACEBOOK_ACCOUNT" };
        protected readonly string Data = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        readonly StringWriter output = new StringWriter();
        readonly TextWriter console = Console.Out;

        protected GameTest()
        {
            Directory.CreateDirectory(Data);
            foreach (var name in Settings)
            {
                Environment.SetEnvironmentVariable(name, null);
            }
            Console.SetOut(output);
        }

        // starts the game at scene 0 over Data (again: a second start that reads back what was saved)
        protected void Start(params string[] commands)
        {
            StartAt(Data, commands);
        }

        // the game on another device: its own data folder
        protected void StartAt(string folder, params string[] commands)
        {
            Host.Reset(folder);
            Example.Scenes.Register();
            Host.Start();
            Run(commands);
        }

        // the example's commands, one a line
        protected void Run(params string[] commands)
        {
            foreach (var line in commands)
            {
                Example.Commands.Execute(line);
            }
            Assert.DoesNotContain("error: ", Output);
        }

        protected string Output => output.ToString();

        // what `show` prints for the active UI element of that name, or null when it isn't shown
        protected string Shown(string name)
        {
            return All(name).LastOrDefault();
        }

        // every value `show` prints for that name, in order
        protected string[] All(string name)
        {
            int start = output.GetStringBuilder().Length;
            Example.Commands.Execute("show");
            return Output.Substring(start).Split('\n').Select(l => l.TrimEnd('\r'))
                .Where(l => l.StartsWith(name + ": ")).Select(l => l.Substring(name.Length + 2)).ToArray();
        }

        protected static T Find<T>() where T : UnityEngine.Object
        {
            return UnityEngine.Object.FindObjectOfType<T>();
        }

        public void Dispose()
        {
            Console.SetOut(console);
            Host.Reset(Data);
            foreach (var name in Settings)
            {
                Environment.SetEnvironmentVariable(name, null);
            }
            Directory.Delete(Data, true);
        }
    }
}
