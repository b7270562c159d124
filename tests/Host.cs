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

        /// <summary>Registers through the registration window, then waits out its lock.</summary>
        public static void Register(string username, string email)
        {
            Do("call UI UIButtonManager._ShowModalWindow UI/Windows/Register",
                "type UI/Windows/Register/usernameIF " + username, "type UI/Windows/Register/emailIF " + email,
                "type UI/Windows/Register/passwordIF Secret12", "type UI/Windows/Register/rePasswordIF Secret12",
                "call UI/Windows/Register RegisterModalWindowView.OnRegisterClick", "wait 3.5");
        }

        public static void LogIn(string username, string password)
        {
            Do("type UI/Windows/LoginRegister/usernameIF " + username, "type UI/Windows/LoginRegister/passwordIF " + password,
                "call UI/Windows/LoginRegister LoginModalWindowView.OnLoginClick", "wait 1");
        }

        /// <summary>What the game and the stand-ins write while the commands run.</summary>
        public static string Logged(params string[] lines)
        {
            return Logged(() => Do(lines));
        }

        public static string Logged(Action run)
        {
            var log = new StringWriter();
            var standardOutput = Console.Out;
            Console.SetOut(log);
            try
            {
                run();
            }
            finally
            {
                Console.SetOut(standardOutput);
            }
            return log.ToString();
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
