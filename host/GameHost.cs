using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Privador.UI;
using UnityEngine;
using UnityEngine.UI;

namespace GameHostProgram
{
    /// <summary>
    /// What Unity would do for the game: registers the scene and prefab builders, loads scenes, runs
    /// frames and passes on the player's input. Tests drive the game through the same commands.
    /// </summary>
    public static class GameHost
    {
        private static GameServer.Server _server;

        /// <summary>
        /// Starts the server stand-in on a free loopback port and points the game's web requests
        /// at it, unless a proxy is already set. The daily logins are kept in stateDir (default: the
        /// server's own).
        /// </summary>
        public static void StartServer(string stateDir = null)
        {
            if (_server != null || !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("http_proxy")))
            {
                return;
            }
            _server = GameServer.Server.Start(0, null, stateDir);
            Environment.SetEnvironmentVariable("http_proxy", _server.ProxyUrl);
        }

        public static void StopServer()
        {
            if (_server != null)
            {
                _server.Dispose();
                _server = null;
            }
        }

        /// <summary>
        /// Resets the engine (PlayerPrefs from dataPath when given) and registers every scene and
        /// prefab builder.
        /// </summary>
        public static void Boot(string dataPath)
        {
            if (dataPath != null)
            {
                Host.PersistentDataPath = dataPath;
            }
            Host.Reset();
            Prefabs.Register();
            Scenes.Register();
        }

        public static void Start()
        {
            Host.LoadScene("Splash");
        }

        /// <summary>
        /// Runs one typed command; false when the run should end.
        /// </summary>
        public static bool Execute(string line, TextWriter output)
        {
            string[] parts = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
            {
                return true;
            }
            string arg = parts.Length > 1 ? parts[1].Trim() : string.Empty;
            Vector2 centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
            switch (parts[0].ToLowerInvariant())
            {
                case "wait":
                    Host.Run(float.Parse(arg, CultureInfo.InvariantCulture));
                    break;
                case "click":
                    if (!Host.Click(arg))
                    {
                        output.WriteLine("no active button or toggle named " + arg);
                    }
                    Host.Step();
                    break;
                case "key":
                    Host.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true));
                    break;
                case "tap":
                    // "tap NAME": a touch where the camera sees the named 3-D object.
                    GameObject target = arg.Length > 0 ? GameObject.Find(arg) : null;
                    if (arg.Length > 0 && target == null)
                    {
                        output.WriteLine("no active object named " + arg);
                        break;
                    }
                    Host.Tap(TouchPoint(target, centre));
                    break;
                case "slide":
                    Host.Slide(centre, centre + new Vector2(300f, 0f));
                    break;
                case "drag":
                    string[] drag = arg.Split(' ');
                    Vector2 from = TouchPoint(GameObject.Find(drag[0]), centre);
                    if (!Host.Drag(drag[0], from, from + new Vector2(float.Parse(drag[1], CultureInfo.InvariantCulture), 0f)))
                    {
                        output.WriteLine("no active object named " + drag[0]);
                    }
                    break;
                case "hold":
                    Host.Hold(centre, float.Parse(arg, CultureInfo.InvariantCulture));
                    break;
                case "screen":
                    PrintScreen(output);
                    break;
                case "prefs":
                    foreach (var pref in Host.Prefs.OrderBy(p => p.Key))
                    {
                        output.WriteLine("pref " + pref.Key + " = " + pref.Value);
                    }
                    break;
                case "quit":
                    return false;
                default:
                    output.WriteLine("unknown command: " + parts[0]);
                    break;
            }
            return !Host.QuitRequested;
        }

        // Where the camera sees a 3-D object; a UI object, or none, is touched at the centre.
        private static Vector2 TouchPoint(GameObject target, Vector2 centre)
        {
            return target != null && !(target.transform is RectTransform) ? (Vector2)Camera.main.WorldToScreenPoint(target.transform.position) : centre;
        }

        private static void PrintScreen(TextWriter output)
        {
            output.WriteLine("scene: " + Application.loadedLevelName);
            if (UIScreenManager.Instance != null)
            {
                output.WriteLine("screen: " + UIScreenManager.Instance.currentScreen);
            }
            foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
            {
                if (!string.IsNullOrEmpty(text.text))
                {
                    output.WriteLine("text " + text.name + ": " + text.text);
                }
            }
            foreach (Privador.PlayerHealth health in UnityEngine.Object.FindObjectsOfType<Privador.PlayerHealth>())
            {
                output.WriteLine("health " + health.tag + ": " + health.Health + "/" + health.maxHealth);
            }
        }
    }
}
