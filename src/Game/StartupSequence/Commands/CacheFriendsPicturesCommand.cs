/*
 * Runs after a Facebook login that used fresh rather than cached data. It gathers the player's own
 * picture URL and scoped id, followed by those of each playing friend. It then passes both as
 * parallel arrays to the profile picture provider for caching. It returns without action when
 * Facebook is not initialized, not logged in or using cached data, and logs a warning when user
 * data is missing.
 */
using System.Collections.Generic;
using System.Linq;
using BoardKings.Building;
using BoardKings.Building.Communication;
using BoardKings.Economy;
using BoardKings.Game.Communication.Server;
using BoardKings.Game.Session;
using BoardKings.Game.StartupSequence.Context;
using BoardKings.Logs;
using BoardKings.Player;
using MideRel.Extensions;
using MideRel.Facebook.DataTypes.Json;
using MideRel.Logs;
using BoardKings.External.Facebook;
using BoardKings.Player.Profile;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using UnityEngine;

namespace BoardKings.Game.StartupSequence.Commands
{
    public class CacheFriendsPicturesCommand : Command
    {
        [Inject]
        public IBKLoadingService LoadingService { get; private set; }
        [Inject]
        public IBKFacebookService BKFacebookService { get; private set; }
        [Inject]
        public IProfilePictureProvider ProfilePictureProvider { get; private set; }
        [Inject]
        public LoginContext LoginContext { get; set; }
        [Inject]
        public IBKLoggingService BKLoggingService { get; private set; }
        

        public override void Execute()
        {
            if (!IsInValidState())
            {
                return;
            }
            
            // Kept in lockstep so index i in both lists describes the same person; the player is
            // always index 0.
            List<string> pictureUrls = new List<string>();
            List<string> scopedIds = new List<string>();

            // A missing picture adds null rather than skipping, which keeps the two lists aligned.
            pictureUrls.Add(GetPlayingFriendPictureUrl(BKFacebookService.UserData.PictureData));
            scopedIds.Add(BKFacebookService.UserData.ScopedId);
            
            foreach (FacebookFriend facebookPlayingFriend in BKFacebookService.UserData.PlayingFriends.Friends)
            {
                pictureUrls.Add(GetPlayingFriendPictureUrl(facebookPlayingFriend.PictureData));
                scopedIds.Add(facebookPlayingFriend.ScopedId);
            }
            ProfilePictureProvider.CachePlayers(pictureUrls.ToArray(), scopedIds.ToArray());
        }

        private bool IsInValidState()
        {
            if (!BKFacebookService.IsInitialized || !BKFacebookService.IsLoggedIn || BKFacebookService.IsLoggedInUsingCachedData)
            {
                return false;
            }

            if (BKFacebookService.UserData == null)
            {
                BKLoggingService.Log("User data is empty while Facebook is in a vaild state", LogLevelType.Warn);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns null when the picture has no Data, so the entry's position is still filled.
        /// </summary>
        private string GetPlayingFriendPictureUrl(FacebookPicture playingFriend)
        {
            FacebookPictureData pictureData = playingFriend.Data;
            if (pictureData == null)
            {
                return null;
            }

            return pictureData.Url;
        }
    }
}
