/*
 * Serializable visuals for a tournament action group: an icon, colors for the icon, text,
 * background and dotted line, and the action names.
 */
using BoardKings.Tournament.Data;
using UnityEngine;

namespace BoardKings.GUI.Trial.Tournament
{
    [System.Serializable]
    public class TournamentActionInfoConfiguraration
    {
        public Sprite Icon;
        public Color IconColor;
        public Color TextColor;
        public Color BackgroundColor;
        public Color DottedLineColor;
        [System.Obsolete]
        public TournamentActionType[] TournamentActionTypes;
        public string[] ActionNames;
    }
}
