/*
 * Sizes that TournamentActionInfoItem.SetConfiguration applies: the row height, the description
 * and points font sizes, and the dotted line's minimum height.
 */
using BoardKings.Tournament.Data;
using UnityEngine;

namespace BoardKings.GUI.Trial
{
    public class TournamentActionInfoVisualConfiguration
    {
        public int InfoItemHeight { get; set; }
        public int InfoItemDescriptionTextFontSize { get; set; }
        public int InfoItemNumberTextFontSize { get; set; }
        public int InfoItemDashHeight { get; set; }
    }
}
