/*
 * Serializable tournament lifecycle states, with None as the default zero value.
 */
using System;

namespace BoardKings.Tournament.Data
{
    [Serializable]
    public enum TournamentStateType
    {
        None,
        Coming,
        Active,
        Complete,
        Exit
    }
}
