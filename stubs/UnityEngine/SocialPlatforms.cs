// Stand-in for the Unity engine (UnityEngine.SocialPlatforms, Social): a platform whose local user is never signed in; authentication answers false.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string id { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void Authenticate(ILocalUser user, Action<bool> callback);
        void ShowAchievementsUI();
    }

    class LocalUser : ILocalUser
    {
        public string id => "";
        public bool authenticated => false;
        /// <summary>
        /// Always reports false here; Unity's built-in local platform signs its user in.
        /// </summary>
        public void Authenticate(Action<bool> callback) => callback?.Invoke(false);
    }

    class Local : ISocialPlatform
    {
        public ILocalUser localUser { get; } = new LocalUser();
        public void Authenticate(ILocalUser user, Action<bool> callback) => user.Authenticate(callback);
        public void ShowAchievementsUI() { }
    }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    public static class Social
    {
        public static ISocialPlatform Active { get; set; } = new Local();
    }
}
