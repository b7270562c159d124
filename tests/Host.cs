using System;
using System.IO;
using System.Runtime.CompilerServices;
using Example;

namespace Tests
{
    /// <summary>
    /// The tests drive the game as the host does, with its commands; their saves and the game
    /// server's state go to a folder of their own.
    /// </summary>
    public static class Host
    {
        [ModuleInitializer]
        internal static void UseOwnDataFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", folder);
            Environment.SetEnvironmentVariable("PLAYFAB_STANDIN_DATA", Path.Combine(folder, "server"));
        }

        /// <summary>From now on the game talks to a new game server, which starts empty.</summary>
        public static void UseNewServer()
        {
            Environment.SetEnvironmentVariable("PLAYFAB_STANDIN_DATA", Path.Combine(Path.GetTempPath(), "game-tests-server-" + Guid.NewGuid().ToString("N")));
        }

        /// <summary>Host commands, one a line.</summary>
        public static void Do(params string[] lines)
        {
            foreach (var line in lines)
            {
                Program.Run(line, TextWriter.Null);
            }
        }
    }
}
