/*
 * Provides rows to a dynamic scroll list from a list of wrapped leaderboard entries. Row views
 * come from a FastPool of the given prefab and go back to it after Reset. Count includes any
 * invite row the mediator added.
 */
namespace BoardKings.GUI.Leaderboard.PlayerList
{
    using System.Collections.Generic;
    using MideRel.UI.DynamicScrollList;
    using Player.Profile;
    using UnityEngine;

    public class LeaderBoardPlayerListProvider :
    IDynamicListProvider<LeaderBoardPlayerListItem>
    {
        private List<LeaderboardListItemWrapper> _playerList;

        private IProfilePictureProvider _profilePictureProvider;

        private GameObject _prefab;

        private FastPool _fastPool;

        public event System.Action<int> DisposeRequest;

        public float ItemHeight { get; private set; }

        public float ItemWidth { get; private set; }

        private System.Action _onInviteClicked;

        public LeaderBoardPlayerListProvider(
            GameObject prefab,
            List<LeaderboardListItemWrapper> playerList,
            IProfilePictureProvider profilePictureProvider,
            System.Action onInviteClicked,
            float itemHeight)
        {
            _prefab = prefab;
            _playerList = playerList;
            // The pool is looked up from the prefab, so providers built from the same prefab use
            // the same pool.
            _fastPool = FastPoolManager.GetPool(_prefab, true);
            _profilePictureProvider = profilePictureProvider;
            _onInviteClicked = onInviteClicked;
            ItemHeight = itemHeight;
        }

        #region IDynamicListProvider implementation

        /// <summary>
        /// dataIndex is passed on as listIndex, so a row's position in the data is its rank and
        /// laurel index.
        /// </summary>
        public LeaderBoardPlayerListItem CreateItem(int dataIndex)
        {
            LeaderBoardPlayerListItem item = _fastPool.FastInstantiate<LeaderBoardPlayerListItem>();

            var listItem = _playerList[dataIndex];

            item.Setup(listItem, _profilePictureProvider, dataIndex, _onInviteClicked);

            return item;
        }

        /// <summary>
        /// Reset runs before the view returns to the pool, so a reused row does not keep the old
        /// invite callback or player data.
        /// </summary>
        public void DisposeItem(LeaderBoardPlayerListItem item)
        {
            item.Reset();
            _fastPool.FastDestroy(item.RectTransform);
        }

        public int Count => _playerList.Count;
        #endregion
    }
}
