// Stand-in for the engine's social API (UnityEngine.Social, UnityEngine.SocialPlatforms) and the
// Google Play Games sign-in, achievements and leaderboard service (GooglePlayGames): sign-in
// succeeds for a local player; achievements and best scores are kept in memory and printed by the
// two UIs.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowAchievementsUI();
    }
}

namespace UnityEngine
{
    public static class Social
    {
        /// <summary>
        /// Active stays null until PlayGamesPlatform.Activate sets it, so every call below throws a
        /// NullReferenceException before then, whereas Unity falls back to its default platform.
        /// </summary>
        public static ISocialPlatform Active { get; set; }

        public static ILocalUser localUser
        {
            get { return Active.localUser; }
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Active.ReportProgress(achievementID, progress, callback);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Active.ReportScore(score, board, callback);
        }

        public static void ShowAchievementsUI()
        {
            Active.ShowAchievementsUI();
        }
    }
}

namespace GooglePlayGames
{
    using UnityEngine;

    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        public static PlayGamesPlatform Instance { get; private set; } = new PlayGamesPlatform();

        bool signedIn;
        public Dictionary<string, double> achievements = new Dictionary<string, double>();
        public Dictionary<string, long> scores = new Dictionary<string, long>();

        internal static void Reset()
        {
            Instance = new PlayGamesPlatform();
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser
        {
            get { return this; }
        }

        public bool authenticated
        {
            get { return signedIn; }
        }

        /// <summary>
        /// Sign-in always succeeds at once and calls back true within the same call, whereas the
        /// real plugin signs in asynchronously and can fail.
        /// </summary>
        public void Authenticate(Action<bool> callback)
        {
            signedIn = true;
            EngineLoop.Print("Play Games: signed in as Local Player");
            callback(true);
        }

        public void SignOut()
        {
            signedIn = false;
            EngineLoop.Print("Play Games: signed out");
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (signedIn)
            {
                achievements[achievementID] = Math.Max(progress, achievements.GetValueOrDefault(achievementID));
            }
            callback(signedIn);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (signedIn)
            {
                scores[board] = Math.Max(score, scores.GetValueOrDefault(board));
            }
            callback(signedIn);
        }

        /// <summary>
        /// Prints the stored progress instead of opening a UI.
        /// </summary>
        public void ShowAchievementsUI()
        {
            EngineLoop.Print("Play Games achievements: " + string.Join(", ", achievements.Select(a => a.Key + " " + a.Value + "%")));
        }

        public void ShowLeaderboardUI(string leaderboardId)
        {
            EngineLoop.Print("Play Games leaderboard " + leaderboardId + ": best " + scores.GetValueOrDefault(leaderboardId));
        }
    }
}
