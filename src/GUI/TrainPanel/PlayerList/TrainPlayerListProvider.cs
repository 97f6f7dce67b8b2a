/*
 * Supplies TrainPlayerListItem rows to a dynamic scroll list from a list of TrainListItemWrapper
 * entries. CreateItem takes a pooled item, rescales it once by the canvas golden aspect ratio,
 * builds a TrainListItemData for the index and applies it. For revenge players with an end time it
 * also arms a timer that removes the row once that time passes. A removal shrinks _playerList and
 * raises DisposeRequest with the index. DisposeItem stops the item's timer, clears the item and
 * returns it to the pool, and Count reads the live list.
 */
using System.Collections.Generic;
using BoardKings.Game.Session;
using BoardKings.GUI.TrainPanel.Signals;
using BoardKings.LoginSettings;
using BoardKings.Mingleboard.Data;
using BoardKings.Player;
using BoardKings.Player.Profile;
using BoardKings.Timing;
using BoardKings.Timing.Timer;
using MideRel.Extensions;
using MideRel.UI.DynamicScrollList;
using UnityEngine;

namespace BoardKings.GUI.TrainPanel.PlayerList
{
    public class TrainPlayerListProvider : IDynamicListProvider<TrainPlayerListItem>
    {
        /// <summary>
        /// Shares the caller's list rather than copying it, so RemoveItem also shrinks the list the
        /// caller passed in.
        /// </summary>
        private List<TrainListItemWrapper> _playerList;
        private IProfilePictureProvider _profilePictureProvider;
        private BK.FriendConnector.IFriendsManagementService _friendsManagementService;

        private GameObject _prefab;
        private FastPool _fastPool;
        private TravelType _travelType;

        private TrainUIPlayerButtonClickedSignal _onClickSignal;

        private ITimerRunner _timeRunner;
        private IServerTimeTranslator _timeTranslator;

        /// <summary>
        /// One removal timer per live item that has a revenge end time; DisposeItem stops the timer
        /// and removes the entry.
        /// </summary>
        private Dictionary<TrainPlayerListItem, Timer> _tickerTimers;
        private ILoginSettingsModel _loginSettings;

        private global::Utils.GUI.ICanvasScreenManager _canvasScreenManager;

        public TrainPlayerListProvider(GameObject prefab, TravelType travelType, List<TrainListItemWrapper> playerList,
            TrainUIPlayerButtonClickedSignal onClickSignal, IProfilePictureProvider profilePictureProvider,
            BK.FriendConnector.IFriendsManagementService friendsManagementService, ITimerRunner timerRunner, IServerTimeTranslator timeTranslator, ILoginSettingsModel loginSettings, float itemHeight,
            global::Utils.GUI.ICanvasScreenManager canvasScreenManager)
        {
            _prefab = prefab;
            _travelType = travelType;
            _playerList = playerList;

            _friendsManagementService = friendsManagementService;
            _onClickSignal = onClickSignal;

            // Items are taken from this pool and returned to it instead of being created for each
            // row.
            _fastPool = FastPoolManager.GetPool(_prefab, true);
            _profilePictureProvider = profilePictureProvider;
            _timeRunner = timerRunner;
            _timeTranslator = timeTranslator;
            _tickerTimers = new Dictionary<TrainPlayerListItem, Timer>();
            _loginSettings = loginSettings;
            ItemHeight = itemHeight;

            _canvasScreenManager = canvasScreenManager;
        }

        public TrainPlayerListItem CreateItem(int dataIndex)
        {
            var listItem = _fastPool.FastInstantiate<TrainPlayerListItem>();

            // Pooled items keep their scale, so this flag stops a reused item from being divided
            // again. For example, a scale of 1 with a ratio of 1.25 becomes 0.8 once and stays at
            // 0.8.
            if (!listItem.DidRescale)
            {
                Vector3 scale = listItem.transform.localScale / _canvasScreenManager.GoldenAspectRatio;
                listItem.transform.localScale = scale;
                listItem.DidRescale = true;
            }

            TrainListItemData itemData = GetItemData(dataIndex);

            BasePlayer player = itemData.Player;

            listItem.ApplyData(itemData, _timeRunner, _timeTranslator, _loginSettings.LoginSettings.InitialPortalTimerSeconds);

            RevengeListMinglePlayerEntry minglePlayer = player as RevengeListMinglePlayerEntry;

            if (minglePlayer != null)
            {
                if (minglePlayer.RevengeTimeEndTimeStamp != null)
                {
                    // Fires once the remaining time to the revenge end has elapsed. Its delay is
                    // taken from server time, and the row captured here is removed at its current index.
                    TrainListItemWrapper rowData = _playerList[dataIndex];
                    // Keyed by item, so DisposeItem must run before the same pooled item is
                    // created again; Dictionary.Add throws on a duplicate key.
                    _tickerTimers.Add(listItem, _timeRunner.FireTimer((float)_timeTranslator.GetTimeSpanBetweenServerTimeAndParam(minglePlayer.RevengeTimeEndTimeStamp.Value).TotalSeconds, (timer) =>
                    {
                        // Looked up again because earlier removals may have shifted the indices. A
                        // row that is already gone gives -1 and is skipped.
                        int currentIndex = _playerList.IndexOf(rowData);
                        if (currentIndex >= 0)
                        {
                            RemoveItem(currentIndex);
                        }
                    }));
                }
            }

            return listItem;
        }

        private void RemoveItem(int index)
        {
            // An index past the end is ignored and no event is raised.
            if (_playerList.Count <= index)
            {
                return;
            }

            _playerList.RemoveAt(index);

            // Raised only after the list has shrunk, so a listener that reads Count sees the new
            // size.
            DisposeRequest.SafeInvoke(index);
        }

        public void DisposeItem(TrainPlayerListItem item)
        {
            // Only items armed in CreateItem have an entry here.
            if (_tickerTimers.ContainsKey(item))
            {
                _tickerTimers[item].Stop();
                _tickerTimers.Remove(item);
            }

            // Stops the row's own countdown and detaches its picture callback before the item goes
            // back to the pool.
            item.ClearData();
            _fastPool.FastDestroy(item.RectTransform);
        }

        public event System.Action<int> DisposeRequest;

        public int Count
        {
            get
            {
                return _playerList.Count;
            }
        }

        public float ItemHeight { get; private set; }
        public float ItemWidth { get; private set; }

        private TrainListItemData GetItemData(int index)
        {
            TrainListItemWrapper playerData = _playerList[index];
            IProfilePictureLoader profilePictureLoader = null;
            // Entries without player data get no picture loader.
            if (playerData.PlayerData != null)
            {
                profilePictureLoader = _profilePictureProvider.GetProfilePictureLoader(playerData.PlayerData);
            }

            // Built fresh on each CreateItem call, so friend status and the picture loader are
            // read at the moment the row is created.
            TrainListItemData itemData = new TrainListItemData
            {
                Player = playerData.PlayerData,
                ProfilePictureLoader = profilePictureLoader,
                TravelType = _travelType,
                OnClickSignal = _onClickSignal,
                ItemType = playerData.ItemType,
                IsFriend = _friendsManagementService.IsFriend(playerData.PlayerData)
            };

            return itemData;
        }
    }
}
