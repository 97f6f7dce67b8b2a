/*
 * Holds bought gatchas, which are added one at a time and opened singly or in bulk. It also holds
 * the machine gatchas, set as a flat list but read back as a list of lists and patched per slot by
 * UpdateGatchaDelta. GetBoughtGatchas returns a ReadOnlyCollection, so callers cannot change the
 * bought list through it.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using BoardKings.Economy;

namespace BoardKings.Gatcha
{
    public interface IGatchaModel
    {
        BKResource CoinSlot { get; set; }
        int BoughtGatchasCount { get; }
        bool AreGatchasFree { get; set; }
        void AddBoughtGatcha(GatchaData boughtGatcha);
        GatchaData OpenBoughtGatcha();
        ReadOnlyCollection<GatchaData> GetBoughtGatchas();
        void BulkOpenRemainingGatchas();
        void SetGatchas(List<BaseGatchaData> gatchas);
        List<List<BaseGatchaData>> GetGatchas();
        void UpdateGatchaDelta(byte slotIndex, BaseGatchaData deltaGatcha);
    }
}
