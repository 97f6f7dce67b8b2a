/*
 * Facebook session for the game: initialize, log in and log out behind promises, and read login
 * flags, full or cached user data, the access token and playing friends. It also loads profile
 * pictures by Facebook id and checks whether a player is a Facebook friend; promises here come
 * from the Strange promise API.
 */
using BoardKings.Player;
using strange.extensions.promise.api;
using System.Collections.ObjectModel;
using BoardKings.External.Facebook.Data;
using UnityEngine;
using BoardKings.External.Facebook.Processors.UserData;

namespace BoardKings.External.Facebook
{
    public interface IBKFacebookService
    {
        bool IsInitialized { get; }
        bool IsLoggedIn { get; }
        bool IsLoggedInUsingCachedData { get; }
        bool FacebookLocationEnabled { get; }
        FacebookFullUserData UserData { get; }
        FacebookUserCachedData CachedUserData { get; }
        string CurrentAccessToken { get; }
        ReadOnlyCollection<BasePlayer> PlayingFriends { get; }

        IPromise<Sprite> LoadProfilePictureByFacebookId(string facebookId);
        IPromise Initialize();
        IPromise Login();
        IPromise Logout();
        bool IsFacebookFriend(BasePlayer player);
    }
}
