/*
 * Data for showing theme selection: a list of byte values, an optional current skin id and next
 * unlock score, whether the selection can be refreshed and at what price, and a promise.
 */
using System.Collections.Generic;
using BoardKings.Economy;
using RSG;

namespace BoardKings.GUI.SelectTheme
{
    public class PresentThemeSelectionData
    {
        public List<byte> ThemeSelectionList { get; set; }

        public int? CurrentSkinId { get; set; }

        public bool IsSelectionRefreshable { get; set; }

        public BKResource RefreshPrice { get; set; }

        public int? NextThemeUnlockScore { get; set; }

        public Promise CallbackPromise { get; set; }
    }
}
