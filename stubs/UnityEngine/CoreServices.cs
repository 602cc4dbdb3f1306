// Stand-in for UnityEngine's Time, Debug, Application, Screen, SystemInfo, GUI.Label and Social (engine not available here):
// time follows Host.FixedStep, logs go to standard output, scenes load through the frame loop.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    /// <summary>
    /// Time moves by a fixed Host.FixedStep per frame, scaled by timeScale, with no real clock.
    /// Debug writes to standard output and counts errors in Host.ErrorCount. Application always
    /// reports an Android player and loads scenes through Engine. Screen, SystemInfo, GUI.Label and
    /// Social give fixed or local answers.
    /// </summary>
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
        WebGLPlayer = 17
    }

    public static class Time
    {
        internal static double s_Time;
        internal static double s_UnscaledTime;
        internal static double s_LevelLoadTime;
        internal static int s_FrameCount;
        internal static float s_DeltaTime;
        internal static float s_UnscaledDeltaTime;
        private static float s_TimeScale = 1f;

        public static float deltaTime { get { return s_DeltaTime; } }
        /// <summary>
        /// Read-only in this stub and tied to Host.FixedStep, unlike Unity, where fixedDeltaTime
        /// can be set.
        /// </summary>
        public static float fixedDeltaTime { get { return Host.FixedStep; } }
        public static float time { get { return (float)s_Time; } }
        public static float fixedTime { get { return (float)s_Time; } }
        public static float unscaledDeltaTime { get { return s_UnscaledDeltaTime; } }
        public static float unscaledTime { get { return (float)s_UnscaledTime; } }
        /// <summary>
        /// Simulated unscaled time here, not wall-clock time as in Unity.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)s_UnscaledTime; } }
        public static float timeSinceLevelLoad { get { return (float)(s_Time - s_LevelLoadTime); } }
        public static int frameCount { get { return s_FrameCount; } }
        /// <summary>
        /// No smoothing in this stub, unlike Unity: it is always the last deltaTime.
        /// </summary>
        public static float smoothDeltaTime { get { return s_DeltaTime; } }

        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = Math.Max(0f, value); }
        }

        internal static void Advance()
        {
            s_FrameCount++;
            s_UnscaledDeltaTime = Host.FixedStep;
            s_DeltaTime = Host.FixedStep * s_TimeScale;
            s_Time += s_DeltaTime;
            s_UnscaledTime += s_UnscaledDeltaTime;
        }

        internal static void Reset()
        {
            s_Time = 0;
            s_UnscaledTime = 0;
            s_LevelLoadTime = 0;
            s_FrameCount = 0;
            s_DeltaTime = 0f;
            s_UnscaledDeltaTime = 0f;
            s_TimeScale = 1f;
        }
    }

    public static class Debug
    {
        public static bool isDebugBuild { get { return true; } }

        private static string Text(object message)
        {
            if (message == null)
            {
                return "Null";
            }
            return message.ToString();
        }

        public static void Log(object message)
        {
            Console.Out.WriteLine(Text(message));
        }

        public static void Log(object message, Object context)
        {
            Log(message);
        }

        public static void LogWarning(object message)
        {
            Console.Out.WriteLine("LogWarning: " + Text(message));
        }

        public static void LogWarning(object message, Object context)
        {
            LogWarning(message);
        }

        public static void LogError(object message)
        {
            Host.ErrorCount++;
            Console.Out.WriteLine("LogError: " + Text(message));
        }

        public static void LogError(object message, Object context)
        {
            LogError(message);
        }

        // The exception's type and message, then the first lines of its stack trace, as Unity's console shows them.
        public static void LogException(Exception exception)
        {
            Host.ErrorCount++;
            StringBuilder sb = new StringBuilder();
            sb.Append("LogException: ").Append(exception.GetType().Name).Append(": ").Append(exception.Message);
            int shown = 0;
            foreach (string raw in (exception.StackTrace ?? "").Split('\n'))
            {
                string line = raw.TrimEnd('\r');
                if (shown < 3 && line.Length > 0 && !line.Contains("System.Reflection.") && !line.Contains("InvokeStub_"))
                {
                    sb.Append('\n').Append(line);
                    shown++;
                }
            }
            Console.Out.WriteLine(sb.ToString());
        }

        public static void LogException(Exception exception, Object context)
        {
            LogException(exception);
        }

        /// <summary>
        /// Does nothing here, unlike Unity, where it pauses the editor.
        /// </summary>
        public static void Break()
        {
        }

        // Lines are kept for the host in Host.DrawnLines (those of the last frame), as the scene view would show them.
        public static void DrawLine(Vector3 start, Vector3 end)
        {
            Host.DrawnLines.Add(new[] { start, end });
        }

        /// <summary>
        /// Color, duration and depthTest are dropped in this stub, unlike Unity, which draws the
        /// line in that color for that duration.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
            DrawLine(start, end);
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
        {
            DrawLine(start, end);
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest)
        {
            DrawLine(start, end);
        }

        public static void DrawRay(Vector3 start, Vector3 dir)
        {
            DrawLine(start, start + dir);
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
            DrawLine(start, start + dir);
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration)
        {
            DrawLine(start, start + dir);
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest)
        {
            DrawLine(start, start + dir);
        }
    }

    public static class Application
    {
        private static bool s_QuitSent;

        /// <summary>
        /// Fixed values in this stub, unlike Unity, which reports the platform and build actually
        /// running.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static bool isMobilePlatform { get { return true; } }
        public static string version { get { return "1.0"; } }
        public static int targetFrameRate { get; set; }
        public static bool runInBackground { get; set; }

        public static string persistentDataPath
        {
            get
            {
                string p = Host.PersistentDataPath;
                Directory.CreateDirectory(p);
                return p;
            }
        }

        public static string temporaryCachePath
        {
            get
            {
                string p = Path.Combine(Host.PersistentDataPath, "cache");
                Directory.CreateDirectory(p);
                return p;
            }
        }

        public static string loadedLevelName
        {
            get { return Engine.LoadedLevelName; }
        }

        public static int loadedLevel
        {
            get { return Host.SceneOrder.IndexOf(Engine.LoadedLevelName); }
        }

        public static int levelCount
        {
            get { return Host.SceneOrder.Count; }
        }

        private static string SceneAt(int index)
        {
            if (index < 0 || index >= Host.SceneOrder.Count)
            {
                Debug.LogError("Level '" + index + "' couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            return Host.SceneOrder[index];
        }

        // The load happens at the start of the next frame, as in Unity.
        public static void LoadLevel(string name)
        {
            Engine.RequestLoad(name, null);
        }

        public static void LoadLevel(int index)
        {
            string name = SceneAt(index);
            if (name != null)
            {
                Engine.RequestLoad(name, null);
            }
        }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            AsyncOperation op = new AsyncOperation();
            return Engine.RequestLoad(name, op) ? op : null;
        }

        public static AsyncOperation LoadLevelAsync(int index)
        {
            string name = SceneAt(index);
            return name == null ? null : LoadLevelAsync(name);
        }

        public static void Quit()
        {
            Console.Out.WriteLine("Application.Quit");
            Host.QuitRequested = true;
            if (!s_QuitSent)
            {
                s_QuitSent = true;
                Engine.SendToAll("OnApplicationQuit", null);
            }
        }

        /// <summary>
        /// Nothing is opened, unlike Unity: the URL is printed and kept in Host.OpenedUrls.
        /// </summary>
        public static void OpenURL(string url)
        {
            Console.Out.WriteLine("OpenURL: " + url);
            Host.OpenedUrls.Add(url);
        }

        internal static void Reset()
        {
            s_QuitSent = false;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed sizes and density in this stub, unlike Unity, which reports the real display.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
        public static float dpi { get { return 320f; } }
    }

    public static class SystemInfo
    {
        private static string s_Id;

        // Stable on one machine: a hash of the machine and user names.
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (s_Id == null)
                {
                    byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                    s_Id = Convert.ToHexString(hash).ToLowerInvariant();
                }
                return s_Id;
            }
        }

        public static string deviceModel { get { return "Stand-in Android Device"; } }
        public static string deviceName { get { return Environment.MachineName; } }
        public static string operatingSystem { get { return "Android OS (stand-in)"; } }
    }

    public static class GUI
    {
        private static readonly HashSet<string> s_Shown = new HashSet<string>();

        // Nothing is drawn; each distinct label text is printed once.
        public static void Label(Rect position, string text)
        {
            if (text != null && s_Shown.Add(text))
            {
                Console.Out.WriteLine("GUI.Label: " + text);
            }
        }

        internal static void Reset()
        {
            s_Shown.Clear();
        }
    }

    // Unity's default local platform: Authenticate succeeds; scores and progress are accepted and kept nowhere else.
    public static class Social
    {
        private static ISocialPlatform s_Active = new LocalSocialPlatform();

        public static ISocialPlatform Active
        {
            get { return s_Active; }
            set { s_Active = value ?? new LocalSocialPlatform(); }
        }

        public static ILocalUser localUser
        {
            get { return s_Active.localUser; }
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            s_Active.ReportScore(score, board, callback);
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            s_Active.ReportProgress(achievementID, progress, callback);
        }

        public static void ShowAchievementsUI()
        {
            s_Active.ShowAchievementsUI();
        }

        public static void ShowLeaderboardUI()
        {
            s_Active.ShowLeaderboardUI();
        }

        // For the services stand-in and tests: the local user's signed-in state.
        public static void SetAuthenticated(bool value)
        {
            LocalUser u = s_Active.localUser as LocalUser;
            if (u != null)
            {
                u.authenticated = value;
            }
        }

        internal static void Reset()
        {
            s_Active = new LocalSocialPlatform();
        }
    }

    internal sealed class LocalUser : ILocalUser
    {
        public bool authenticated { get; set; }
        public bool underage { get { return false; } }
        public string userName { get { return "Local User"; } }
        public string id { get { return "0"; } }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            if (callback != null)
            {
                callback(true);
            }
        }
    }

    internal sealed class LocalSocialPlatform : ISocialPlatform
    {
        private readonly LocalUser _user = new LocalUser();

        public ILocalUser localUser { get { return _user; } }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (callback != null)
            {
                callback(_user.authenticated);
            }
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (callback != null)
            {
                callback(_user.authenticated);
            }
        }

        public void ShowAchievementsUI()
        {
        }

        public void ShowLeaderboardUI()
        {
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
        bool underage { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }
}

namespace UnityEditor
{
    // The editor is not part of a player build; this namespace only lets `using UnityEditor;` compile.
    internal static class EditorPlaceholder
    {
    }
}
