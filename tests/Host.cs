using System;
using System.IO;
using System.Runtime.CompilerServices;
using Example;

namespace Tests
{
    /// <summary>
    /// The tests drive the game as the host does, with its commands; their saves go to a folder
    /// of their own.
    /// </summary>
    public static class Host
    {
        [ModuleInitializer]
        internal static void UseOwnDataFolder()
        {
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N")));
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
