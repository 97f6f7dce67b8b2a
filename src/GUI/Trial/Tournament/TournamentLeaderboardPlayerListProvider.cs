/*
 * Serves the dynamic scroll list over a list of row data. CreateItem takes a row from the prefab's
 * pool and fills it from the entry at that index. DisposeItem clears the row and returns it to the
 * pool. The provider keeps the caller's list by reference, so Count follows any later changes the
 * caller makes to it.
 */
using System.Collections.Generic;
using BoardKings.Player.Profile;
using BoardKings.PlayerTrial;
using BoardKings.Scriptables;
using MideRel.UI.DynamicScrollList;
using UnityEngine;

namespace BoardKings.GUI.Trial.Tournament
{
    /// <summary>
    /// Feeds trial leaderboard rows to the dynamic list, taking row instances from the shared pool
    /// of the prefab.
    /// </summary>
    public class TournamentLeaderboardPlayerListProvider : IDynamicListProvider<TournamentLeaderboardItem>
    {
        private readonly List<TournamentLeaderboardItemData> _itemsData;
        private readonly IProfilePictureProvider _profilePictureProvider;
        private readonly IPlayerTrialService _trialService;
        private readonly ScriptableTournamentBundle _visualConfiguration;
        private readonly FastPool _fastPool;

        public float ItemHeight { get; private set; }

        public float ItemWidth { get; private set; }

        public TournamentLeaderboardPlayerListProvider(GameObject prefab, List<TournamentLeaderboardItemData> itemsData,
            IProfilePictureProvider profilePictureProvider, float itemHeight, IPlayerTrialService trialService,
            ScriptableTournamentBundle visualConfiguration)
        {
            _itemsData = itemsData;
            _profilePictureProvider = profilePictureProvider;
            _trialService = trialService;
            _visualConfiguration = visualConfiguration;
            _fastPool = FastPoolManager.GetPool(prefab, true);
            ItemHeight = itemHeight;
        }

        public TournamentLeaderboardItem CreateItem(int dataIndex)
        {
            TournamentLeaderboardItem item = _fastPool.FastInstantiate<TournamentLeaderboardItem>();
            // dataIndex must be in the range 0 to Count-1, or the list indexer throws.
            item.SetData(_itemsData[dataIndex], _profilePictureProvider, _trialService, _visualConfiguration);
            return item;
        }

        public void DisposeItem(TournamentLeaderboardItem item)
        {
            // Clears rank, score, name and picture before the row goes back to the pool, so no
            // player data stays on the pooled instance.
            item.Reset();
            _fastPool.FastDestroy(item.RectTransform);
        }

        public int Count => _itemsData.Count;
    }
}
