/*
 * A Unity view that holds three leaderboard scroll lists, of which only the current one is shown
 * together with its background, plus per-list loading indicators and a Facebook connect rewards
 * panel. _currentLeaderBoard records the visible board: Initialize hides all boards and then shows
 * that one, and the tab click handlers swap it through ToggleLeaderboardState.
 * LoadLeaderboardItems wraps the rows in a new LeaderBoardPlayerListProvider and gives it to the
 * matching list's Setup. A Facebook connect click is raised as FacebookConnectClicked for the
 * mediator.
 */
namespace BoardKings.GUI.Leaderboard
{
    using global::Utils.GUI;
    using MideRel.Extensions;
    using PlayerList;
    using Player.Profile;
    using System.Collections.Generic;
    using UnityEngine;
    using System;
    using strange.extensions.mediation.impl;

    public class LeaderboardUIView : View, IScreenUIAdjustable
    {
        [SerializeField]
        private RectTransform _UIContainerRect;

        /// <summary>
        /// A single row prefab is shared by all three lists; each provider gets its pool from it.
        /// </summary>
        [SerializeField]
        private LeaderBoardPlayerListItem _itemPrefab;

        [SerializeField]
        private LeaderBoardPlayerList _globalLeaderBoardList;

        [SerializeField]
        private LeaderBoardPlayerList _friendsLeaderBoardList;

        [SerializeField]
        private LeaderBoardPlayerList _regionalLeaderBoardList;

        [SerializeField]
        private GameObject _globalBackground;

        [SerializeField]
        private GameObject _regionalBackground;

        [SerializeField]
        private GameObject _friendsBackground;

        [SerializeField]
        private GameObject _facebookConnectRewardsPanel;

        [SerializeField, Tooltip("The height / spacing between items (in a vertical list)")]
        private float _itemHeight = 30f;

        private IProfilePictureProvider _profilePictureProvider;

        /// <summary>
        /// Starts as the enum's default value, so the board shown after Initialize is the
        /// LeaderBoardType member with value 0 until a tab is clicked.
        /// </summary>
        private Communication.LeaderBoardType _currentLeaderBoard;

        public event Action FacebookConnectClicked;

        /// <summary>
        /// Hides every board first so that exactly one, the current board, is visible afterwards.
        /// </summary>
        public void Initialize(IProfilePictureProvider profilePictureProvider)
        {
            _profilePictureProvider = profilePictureProvider;
            DisableAllLeaderboards();
            ApplyLeaderboardActivity(_currentLeaderBoard, true);
        }

        public void SetFacebookRewardsComponentVisibility(bool isVisible)
        {
            _facebookConnectRewardsPanel.SetActive(isVisible);
        }
        #region IScreenUIAdjustable

        /// <summary>
        /// Keeps the right-edge offset and sets the container's top offset to TopPadding.
        /// </summary>
        public void AdjustUIToScreenSize(ICanvasScreenManager canvasScreenManager)
        {
            _UIContainerRect.offsetMax = new Vector2(_UIContainerRect.offsetMax.x, canvasScreenManager.TopPadding);
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Each call builds a new provider, replacing what the target list showed. An unknown type
        /// is logged and nothing is loaded.
        /// </summary>
        public void LoadLeaderboardItems(List<LeaderboardListItemWrapper> playerList, Communication.LeaderBoardType leaderBoardType, Action onInviteClicked)
        {
            LeaderBoardPlayerList targetLeaderBoardList;

            switch (leaderBoardType)
            {
                case Communication.LeaderBoardType.Global:
                    targetLeaderBoardList = _globalLeaderBoardList;
                    break;
                case Communication.LeaderBoardType.Regional:
                    targetLeaderBoardList = _regionalLeaderBoardList;
                    break;
                case Communication.LeaderBoardType.Friends:
                    targetLeaderBoardList = _friendsLeaderBoardList;
                    break;
                default:
                    MideRel.Logs.JalsaVio.Log("Unrecognized leaderboard type !", MideRel.Logs.LogLevelType.Error);
                    return;
            }

            LeaderBoardPlayerListProvider providerModel =
            new LeaderBoardPlayerListProvider(
                _itemPrefab.gameObject,
                playerList,
                _profilePictureProvider,
                onInviteClicked,
                _itemHeight
            );

            targetLeaderBoardList.Setup(providerModel);
        }

        /// <summary>
        /// Only switches the list's loading object on or off and leaves its rows as they are.
        /// </summary>
        public void ApplyLoadingState(Communication.LeaderBoardType leaderboardType, bool isEnabled)
        {
            switch (leaderboardType)
            {
                case Communication.LeaderBoardType.Global:
                    _globalLeaderBoardList.Loading.SetActive(isEnabled);
                    break;
                case Communication.LeaderBoardType.Regional:
                    _regionalLeaderBoardList.Loading.SetActive(isEnabled);
                    break;
                case Communication.LeaderBoardType.Friends:
                    _friendsLeaderBoardList.Loading.SetActive(isEnabled);
                    break;
                default:
                    MideRel.Logs.JalsaVio.Log("Unrecognized leaderboard type !", MideRel.Logs.LogLevelType.Error);
                    return;
            }
        }

        public void ApplyLoadingStateToAll()
        {
            ApplyLoadingState(Communication.LeaderBoardType.Global, true);
            ApplyLoadingState(Communication.LeaderBoardType.Regional, true);
            ApplyLoadingState(Communication.LeaderBoardType.Friends, true);
        }

        public void ClearLists()
        {
            _globalLeaderBoardList.Clear();
            _regionalLeaderBoardList.Clear();
            _friendsLeaderBoardList.Clear();
        }

        /// <summary>
        /// The old board is disabled before the new one is enabled, so selecting the board already
        /// shown (for example Global while on Global) ends with it visible, not hidden.
        /// </summary>
        public void ToggleLeaderboardState(Communication.LeaderBoardType newLeaderboardType)
        {
            ApplyLeaderboardActivity(_currentLeaderBoard, false);
            ApplyLeaderboardActivity(newLeaderboardType, true);
            _currentLeaderBoard = newLeaderboardType;
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Shows or hides a board's background and its list object together, so they stay in sync.
        /// </summary>
        private void ApplyLeaderboardActivity(Communication.LeaderBoardType leaderboardType, bool isEnabled)
        {
            switch (leaderboardType)
            {
                case Communication.LeaderBoardType.Global:
                    _globalBackground.SetActive(isEnabled);
                    _globalLeaderBoardList.gameObject.SetActive(isEnabled);
                    break;
                case Communication.LeaderBoardType.Regional:
                    _regionalBackground.SetActive(isEnabled);
                    _regionalLeaderBoardList.gameObject.SetActive(isEnabled);
                    break;
                case Communication.LeaderBoardType.Friends:
                    _friendsBackground.SetActive(isEnabled);
                    _friendsLeaderBoardList.gameObject.SetActive(isEnabled);
                    break;
                default:
                    MideRel.Logs.JalsaVio.Log("Unrecognized leaderboard type !", MideRel.Logs.LogLevelType.Error);
                    return;
            }
        }

        private void DisableAllLeaderboards()
        {
            ApplyLeaderboardActivity(Communication.LeaderBoardType.Global, false);
            ApplyLeaderboardActivity(Communication.LeaderBoardType.Friends, false);
            ApplyLeaderboardActivity(Communication.LeaderBoardType.Regional, false);
        }
        #endregion

        #region Public methods

        public void OnFacebookConnectClicked()
        {
            FacebookConnectClicked.SafeInvoke();
        }

        /// <summary>
        /// Switches the visible board to Regional; the other two tab handlers below do the same for
        /// their boards.
        /// </summary>
        public void OnRegionalClicked()
        {
            ToggleLeaderboardState(Communication.LeaderBoardType.Regional);
        }

        public void OnGlobalClicked()
        {
            ToggleLeaderboardState(Communication.LeaderBoardType.Global);
        }

        public void OnFriendsClicked()
        {
            ToggleLeaderboardState(Communication.LeaderBoardType.Friends);
        }
        
        #endregion
    }
}
