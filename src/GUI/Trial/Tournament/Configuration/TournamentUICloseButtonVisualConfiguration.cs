/*
 * Close button colors, which GlobalChallengeLeaderboardView applies to its base, shine and X
 * images.
 */
using UnityEngine;

namespace BoardKings.GUI.Trial.Tournament.Configuration
{
    [System.Serializable]
    public class TournamentUICloseButtonVisualConfiguration
    {
        public Color BaseColor;
        public Color ShineColor;
        public Color XColor;
    }
}
