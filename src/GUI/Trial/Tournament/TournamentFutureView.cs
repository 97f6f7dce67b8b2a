/*
 * Writes the tournament name (null shows as empty) and a countdown of days plus zero-padded hours,
 * minutes and seconds. Negative spans are clamped to zero. A label left unassigned is skipped.
 */
using System;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.Trial.Tournament
{
    /// <summary>
    /// The page about the next tournament: its name and the time left until it starts.
    /// </summary>
    public class TournamentFutureView : View
    {
        [SerializeField] private Text _tournamentNameLabel;
        [SerializeField] private Text _startsInLabel;

        public void SetUp(string tournamentName, TimeSpan timeUntilStart)
        {
            if (_tournamentNameLabel != null)
            {
                _tournamentNameLabel.text = tournamentName ?? string.Empty;
            }
            if (_startsInLabel != null)
            {
                if (timeUntilStart < TimeSpan.Zero)
                {
                    timeUntilStart = TimeSpan.Zero;
                }
                // Days are not padded and can run past two digits. For example, 12 days 3 h 4 min
                // 5 s shows as "12d 03:04:05".
                _startsInLabel.text = string.Format("{0}d {1:00}:{2:00}:{3:00}", timeUntilStart.Days, timeUntilStart.Hours,
                    timeUntilStart.Minutes, timeUntilStart.Seconds);
            }
        }
    }
}
