// Stand-in for what the Unity player does around the scripts (engine not available here): the Host API's core part for the
// host program and tests (not Unity's API): reset, scene/prefab/resource registration, frames, keys and touches.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static partial class Host
    {
        private static readonly string[] DefaultSceneOrder = { "Splash", "MainMenu", "Loading", "Basketball", "BoxingRing", "Dockyard" };
        private static string s_PersistentDataPath;

        public static float FixedStep = 1f / 30f;
        public static List<string> SceneOrder = new List<string>(DefaultSceneOrder);
        public static bool QuitRequested;
        public static int ErrorCount;
        public static readonly List<string> OpenedUrls = new List<string>();
        public static readonly List<Vector3[]> DrawnLines = new List<Vector3[]>();

        public static string PersistentDataPath
        {
            get
            {
                if (s_PersistentDataPath == null)
                {
                    string env = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                    s_PersistentDataPath = !string.IsNullOrEmpty(env)
                        ? env
                        : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game-data");
                }
                return s_PersistentDataPath;
            }
            set { s_PersistentDataPath = value; }
        }

        public static string CurrentScene
        {
            get { return Engine.LoadedLevelName; }
        }

        public static IEnumerable<KeyValuePair<string, string>> Prefs
        {
            get { return PlayerPrefs.All(); }
        }

        // Everything back to a fresh start: objects dropped without messages, registries emptied, time at 0, prefs re-read.
        public static void Reset()
        {
            Engine.ResetAll();
            Time.Reset();
            Input.Reset();
            Resources.Reset();
            Application.Reset();
            GUI.Reset();
            Social.Reset();
            FixedStep = 1f / 30f;
            SceneOrder = new List<string>(DefaultSceneOrder);
            QuitRequested = false;
            ErrorCount = 0;
            OpenedUrls.Clear();
            DrawnLines.Clear();
            PlayerPrefs.Reload();
            EngineHooks.ResetAreas();
        }

        public static void RegisterScene(string name, Action build)
        {
            Engine.Scenes[name] = build;
        }

        // Runs build at once in asset mode: the objects it creates are not in the scene and get no messages.
        public static GameObject RegisterPrefab(string path, Action<GameObject> build)
        {
            string key = path.Replace('\\', '/').Trim('/');
            int slash = key.LastIndexOf('/');
            Engine.AssetDepth++;
            GameObject root;
            try
            {
                root = new GameObject(slash < 0 ? key : key.Substring(slash + 1));
                if (build != null)
                {
                    build(root);
                }
            }
            finally
            {
                Engine.AssetDepth--;
            }
            Engine.Assets[key] = root;
            return root;
        }

        public static void RegisterResource(string path, Object asset)
        {
            Engine.Assets[path.Replace('\\', '/').Trim('/')] = asset;
        }

        public static bool IsAsset(GameObject go)
        {
            return go != null && go._isAsset;
        }

        public static void LoadScene(string name)
        {
            Application.LoadLevel(name);
            Step();
        }

        public static void Step()
        {
            DrawnLines.Clear();
            Engine.Step();
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FixedStep - 1e-4);
            for (int i = 0; i < frames; i++)
            {
                Step();
            }
        }

        // Key down (and held) in the next frame, up in the frame after.
        public static void PressKey(KeyCode key)
        {
            Input.QueuePress(key, 1);
        }

        // Key down in the next frame, held for that many seconds of frames, then up.
        public static void HoldKey(KeyCode key, float seconds)
        {
            Input.QueuePress(key, Math.Max(1, (int)Math.Round(seconds / FixedStep)));
        }

        public static void Tap(Vector2 position)
        {
            Input.SetNextTouch(TouchPhase.Began, position);
            Step();
            Input.SetNextTouch(TouchPhase.Ended, position);
            Step();
        }

        public static void Slide(Vector2 from, Vector2 to, float seconds = 0.2f)
        {
            int moves = Math.Max(1, (int)Math.Round(seconds / FixedStep));
            Input.SetNextTouch(TouchPhase.Began, from);
            Step();
            for (int i = 1; i <= moves; i++)
            {
                Input.SetNextTouch(TouchPhase.Moved, Vector2.Lerp(from, to, (float)i / moves));
                Step();
            }
            Input.SetNextTouch(TouchPhase.Ended, to);
            Step();
        }

        public static void Hold(Vector2 position, float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FixedStep));
            Input.SetNextTouch(TouchPhase.Began, position);
            Step();
            for (int i = 0; i < frames; i++)
            {
                Input.SetNextTouch(TouchPhase.Stationary, position);
                Step();
            }
            Input.SetNextTouch(TouchPhase.Ended, position);
            Step();
        }

        // Sends OnApplicationPause(paused) to the enabled behaviours on active objects, as going to the background does.
        public static void ApplicationPause(bool paused)
        {
            Engine.SendToAll("OnApplicationPause", paused);
        }
    }
}
