/*
 * Tracks friendship prize data; PrizeDataChanged and PrizeDataInitialized signal updates to that
 * data.
 */
using BoardKings.LoginSettings;
using System.Collections.Generic;
using strange.extensions.signal.impl;

namespace BK.FriendConnector
{
    public interface IFriendshipPrizeService
    {
        FriendshipPrizeData PrizeData { get; }

        void SetNewPrizes(FriendshipPrizeData prizeData);
        int GetPrizeTypeAmount(FriendInvitePrizeType type);
        Signal PrizeDataChanged { get; }
        Signal PrizeDataInitialized { get; }
        /// <summary>
        /// Nullable, so a prize id can yield no index; check HasValue before use.
        /// </summary>
        int? GetPrizeIndex(string prizeId);
        void UpdateClaimablePrizeData(List<FriendInvitePrize> claimablePrizeData);
        FriendInvitePrize GetNextPrize();
        int GetClaimablePrizesCount();
    }
}
