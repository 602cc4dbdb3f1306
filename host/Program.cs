using System;

namespace GameHostProgram
{
    /// <summary>
    /// The start: boots the engine stand-in with the game's scenes, starts the server stand-in, loads
    /// the Splash scene and runs the typed commands read from standard input.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            GameHost.StartServer();
            GameHost.Boot(null);
            GameHost.Start();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                try
                {
                    if (!GameHost.Execute(line, Console.Out))
                    {
                        break;
                    }
                }
                catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
                {
                    Console.WriteLine("cannot read the command '" + line + "': " + e.Message);
                }
            }
            GameHost.StopServer();
            return 0;
        }
    }
}
