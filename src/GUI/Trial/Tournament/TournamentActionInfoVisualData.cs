/*
 * Runtime visuals for one action group: its icon and colors, plus the TournamentActionInfo list
 * that TournamentActionInfoItemGroup turns into rows.
 */
using BoardKings.Tournament.Data;
using System.Collections.Generic;
using UnityEngine;

namespace BoardKings.GUI.Trial.Tournament
{
    public class TournamentActionInfoVisualData
    {
        public Sprite Icon { get; set; }
        public Color IconColor { get; set; }
        public Color TextColor { get; set; }
        public Color BackgroundColor { get; set; }
        public Color DottedLineColor { get; set; }
        public List<TournamentActionInfo> TournamentActionsInfo { get; set; }
    }
}
