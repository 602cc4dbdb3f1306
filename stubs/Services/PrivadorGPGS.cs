// Stand-in for MeldeLia's Google Play Games wrapper (Play Games SDK not available here): sign-in always
// succeeds; achievements and leaderboard scores are recorded and printed instead of sent.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MeldeLia
{
    public class PrivadorGPGS : MonoBehaviour
    {
        public enum ActionToPerform
        {
            None,
            ShowAchievements,
            ShowLeaderBoards
        }

        static PrivadorGPGS _instance;

        // Done once signed in, when a Show call had to sign in first.
        public ActionToPerform actionToPerform = ActionToPerform.None;

        public static readonly List<string> UnlockedAchievements = new List<string>();
        public static readonly Dictionary<string, int> AchievementSteps = new Dictionary<string, int>();
        public static readonly Dictionary<string, long> LeaderboardScores = new Dictionary<string, long>();
        public static readonly List<KeyValuePair<string, long>> PostedScores = new List<KeyValuePair<string, long>>();

        void Awake()
        {
            if (_instance == null)
            {
                _instance = this;
                DontDestroyOnLoad(gameObject);
            }
            else if (_instance != this)
            {
                Destroy(this);
            }
        }

        public static PrivadorGPGS GetInstance()
        {
            return _instance;
        }

        public static void ClearRecords()
        {
            UnlockedAchievements.Clear();
            AchievementSteps.Clear();
            LeaderboardScores.Clear();
            PostedScores.Clear();
        }

        public bool IsSignedIn
        {
            get { return Social.Active.localUser.authenticated; }
        }

        public void Login()
        {
            if (!IsSignedIn)
            {
                Social.localUser.Authenticate(ok => Debug.Log(ok ? "[GPGS] signed in" : "[GPGS] sign-in failed"));
                if (!IsSignedIn)
                    return;
            }
            ActionToPerform pending = actionToPerform;
            actionToPerform = ActionToPerform.None;
            if (pending == ActionToPerform.ShowAchievements)
                PrintAchievements();
            else if (pending == ActionToPerform.ShowLeaderBoards)
                PrintLeaderBoards();
        }

        public void SignOut()
        {
            Social.SetAuthenticated(false);
            Debug.Log("[GPGS] signed out");
        }

        public IEnumerator UnlockAchievement(string id)
        {
            if (!IsSignedIn)
            {
                Debug.Log("[GPGS] not signed in; achievement " + id + " not unlocked");
                yield break;
            }
            Social.ReportProgress(id, 100.0, ok =>
            {
                if (ok && !UnlockedAchievements.Contains(id))
                    UnlockedAchievements.Add(id);
                Debug.Log(ok ? "[GPGS] achievement unlocked: " + id : "[GPGS] achievement " + id + " not unlocked");
            });
        }

        public IEnumerator IncrementAchievement(string id, int steps = 1)
        {
            if (!IsSignedIn)
            {
                Debug.Log("[GPGS] not signed in; achievement " + id + " not incremented");
                yield break;
            }
            int total;
            AchievementSteps.TryGetValue(id, out total);
            AchievementSteps[id] = total + steps;
            Debug.Log("[GPGS] achievement " + id + " incremented by " + steps + " to " + (total + steps));
        }

        public IEnumerator PostToLeaderBoards(string id, long score)
        {
            if (!IsSignedIn)
            {
                Debug.Log("[GPGS] not signed in; score " + score + " not posted to " + id);
                yield break;
            }
            Social.ReportScore(score, id, ok =>
            {
                if (!ok)
                {
                    Debug.Log("[GPGS] score " + score + " not posted to " + id);
                    return;
                }
                PostedScores.Add(new KeyValuePair<string, long>(id, score));
                long best;
                // A leaderboard keeps the player's best score.
                if (!LeaderboardScores.TryGetValue(id, out best) || score > best)
                    LeaderboardScores[id] = score;
                Debug.Log("[GPGS] score " + score + " posted to leaderboard " + id);
            });
        }

        public IEnumerator ShowAchievements()
        {
            if (IsSignedIn)
            {
                Social.ShowAchievementsUI();
                PrintAchievements();
            }
            else
            {
                actionToPerform = ActionToPerform.ShowAchievements;
                Login();
            }
            yield break;
        }

        public IEnumerator ShowLeaderBoards()
        {
            if (IsSignedIn)
            {
                Social.ShowLeaderboardUI();
                PrintLeaderBoards();
            }
            else
            {
                actionToPerform = ActionToPerform.ShowLeaderBoards;
                Login();
            }
            yield break;
        }

        static void PrintAchievements()
        {
            IEnumerable<string> lines = UnlockedAchievements.Select(id => id + " unlocked")
                .Concat(AchievementSteps.Select(p => p.Key + " " + p.Value + " steps"));
            Debug.Log("[GPGS] achievements: " + (lines.Any() ? string.Join(", ", lines) : "none"));
        }

        static void PrintLeaderBoards()
        {
            Debug.Log("[GPGS] leaderboards: " + (LeaderboardScores.Count > 0 ? string.Join(", ", LeaderboardScores.Select(p => p.Key + " " + p.Value)) : "no scores"));
        }
    }
}
