/*
 * Response to a theme selection refresh: the selection as a byte list, whether it may be
 * refreshed, and the refresh price as a BKResource.
 */
using System.Collections.Generic;
using BoardKings.Economy;
using BoardKings.Game.Communication;

namespace BoardKings.Themes.Communication
{
    public class ServerResponseRefreshThemeSelection : BaseServerPlayerResourceResponse
    {
        public List<byte> ThemeSelectionList { get; set; }
        public bool IsSelectionRefreshable { get; set; }
        public BKResource RefreshPrice { get; set; }
    }
}
