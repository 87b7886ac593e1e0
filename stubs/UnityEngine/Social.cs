// Stand-in for the Unity engine: Social (Game Center / Play Games front) - the local player is never signed in
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public enum UserState
    {
        Online = 0,
        OnlineAndAway = 1,
        OnlineAndBusy = 2,
        Offline = 3,
        Playing = 4
    }

    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
        bool isFriend { get; }
        UserState state { get; }
        Texture2D image { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
        void LoadFriends(Action<bool> callback);
        IUserProfile[] friends { get; }
        bool authenticated { get; }
        bool underage { get; }
    }

    internal sealed class NotSignedInUser : ILocalUser
    {
        public string userName { get { return "Uninitialized"; } }
        public string id { get { return "0"; } }
        public bool isFriend { get { return false; } }
        public UserState state { get { return UserState.Offline; } }
        public Texture2D image { get { return null; } }
        public IUserProfile[] friends { get { return new IUserProfile[0]; } }
        public bool authenticated { get { return false; } }
        public bool underage { get { return false; } }

        /// <summary>Sign-in fails: the callback gets false.</summary>
        public void Authenticate(Action<bool> callback)
        {
            if (callback != null) callback(false);
        }

        public void LoadFriends(Action<bool> callback)
        {
            if (callback != null) callback(false);
        }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        private static readonly ILocalUser s_localUser = new NotSignedInUser();

        public static ILocalUser localUser { get { return s_localUser; } }

        public static void ShowLeaderboardUI() { }
        public static void ShowAchievementsUI() { }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (callback != null) callback(false);
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (callback != null) callback(false);
        }
    }
}
