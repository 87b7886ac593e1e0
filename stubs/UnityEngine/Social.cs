// Stand-in for the Unity engine: Social (Game Center / Play Games front) - the local player is never signed in
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
    }

    internal sealed class NotSignedInUser : ILocalUser
    {
        public bool authenticated { get { return false; } }

        public void Authenticate(Action<bool> callback)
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
    }
}
