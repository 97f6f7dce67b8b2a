/*
 * Gives the base counter view inspector-tunable score change timing. The defaults are a duration
 * of 0.5 and a delay of 0.3.
 */
using UnityEngine;

namespace BoardKings.GUI.Trial.Tournament
{
    /// <summary>
    /// The tournament's score counter on the main screen.
    /// </summary>
    public class TournamentCounterView : BaseTrialCounterView
    {
        [SerializeField] private float _scoreChangeDuration = 0.5f;
        [SerializeField] private float _scoreChangeDelay = 0.3f;

        protected override float ScoreChangeDuration
        {
            get { return _scoreChangeDuration; }
        }

        protected override float ScoreChangeDelay
        {
            get { return _scoreChangeDelay; }
        }
    }
}
