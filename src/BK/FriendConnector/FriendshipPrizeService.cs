/*
 * Holds the friend invite prize list, which each login response replaces and claimable prizes from
 * later responses patch. PrizeDataInitialized fires only on the first SetNewPrizes call, while
 * PrizeDataChanged fires on every change. Lookups read through Prizes, which yields an empty list
 * when no data is set. Queries made before login therefore return zero, null or no match.
 */
using System.Collections.Generic;
using System.Linq;
using BoardKings.Game.Signals;
using BoardKings.Game.Communication;
using BoardKings.LoginSettings;
using strange.extensions.signal.impl;

namespace BK.FriendConnector
{
    /// <summary>
    /// Holds the friend invite prizes: set from each login response, updated by later responses.
    /// </summary>
    public class FriendshipPrizeService : IFriendshipPrizeService
    {
        [Inject]
        public ResponseLoginSuccessSignal ResponseLoginSuccessSignal { get; private set; }

        private readonly Signal _prizeDataChanged = new Signal();
        private readonly Signal _prizeDataInitialized = new Signal();
        private bool _initialized;

        public FriendshipPrizeData PrizeData { get; private set; }
        public Signal PrizeDataChanged { get { return _prizeDataChanged; } }
        public Signal PrizeDataInitialized { get { return _prizeDataInitialized; } }

        /// <summary>
        /// Runs after injection, so ResponseLoginSuccessSignal is already set when the listener is
        /// added.
        /// </summary>
        [PostConstruct]
        public void Initialize()
        {
            ResponseLoginSuccessSignal.AddListener(OnLoginSuccess);
        }

        private void OnLoginSuccess(ServerResponseLogin response)
        {
            SetNewPrizes(response.FriendshipPrizeData);
        }

        public void SetNewPrizes(FriendshipPrizeData prizeData)
        {
            // Null data and a null prize list are both replaced with empty ones, so later Add and
            // index calls on PrizeData.Prizes do not hit null.
            PrizeData = prizeData ?? new FriendshipPrizeData();
            if (PrizeData.Prizes == null)
            {
                PrizeData.Prizes = new List<FriendInvitePrize>();
            }
            if (!_initialized)
            {
                _initialized = true;
                _prizeDataInitialized.Dispatch();
            }
            _prizeDataChanged.Dispatch();
        }

        public int GetPrizeTypeAmount(FriendInvitePrizeType type)
        {
            return Prizes.Count(prize => prize.Type == type);
        }

        public int? GetPrizeIndex(string prizeId)
        {
            // FindIndex gives -1 when the id is absent, which becomes null; with duplicate ids
            // only the first is found.
            int index = Prizes.FindIndex(prize => prize.Id == prizeId);
            return index < 0 ? (int?)null : index;
        }

        /// <summary>
        /// Claimable prizes replace the prizes of the same id; unknown ones are added.
        /// </summary>
        public void UpdateClaimablePrizeData(List<FriendInvitePrize> claimablePrizeData)
        {
            if (claimablePrizeData == null || claimablePrizeData.Count == 0)
            {
                return;
            }
            // Creates empty data if no login has set it yet, which also fires
            // PrizeDataInitialized.
            if (PrizeData == null)
            {
                SetNewPrizes(null);
            }
            foreach (var prize in claimablePrizeData)
            {
                int? index = GetPrizeIndex(prize.Id);
                if (index.HasValue)
                {
                    // Example: prizes [a, b] and an update of [b', c] give [a, b', c].
                    PrizeData.Prizes[index.Value] = prize;
                }
                else
                {
                    PrizeData.Prizes.Add(prize);
                }
            }
            _prizeDataChanged.Dispatch();
        }

        /// <summary>
        /// The first claimable prize, else the first one still available.
        /// </summary>
        public FriendInvitePrize GetNextPrize()
        {
            // Claimable prizes take priority over available ones; the result is null when neither
            // exists.
            return Prizes.FirstOrDefault(prize => prize.Type == FriendInvitePrizeType.Claimable)
                ?? Prizes.FirstOrDefault(prize => prize.Type == FriendInvitePrizeType.Available);
        }

        public int GetClaimablePrizesCount()
        {
            return GetPrizeTypeAmount(FriendInvitePrizeType.Claimable);
        }

        private List<FriendInvitePrize> Prizes
        {
            // The fallback list is new on each read, so adding to it changes nothing stored.
            get { return PrizeData != null && PrizeData.Prizes != null ? PrizeData.Prizes : new List<FriendInvitePrize>(); }
        }
    }
}
