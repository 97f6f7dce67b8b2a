/*
 * Serializable tournament action codes numbered from 1, so no member has the default value 0.
 */
using System;

namespace BoardKings.Tournament.Data
{
    [Serializable]
    public enum TournamentActionType
    {
        Occupy = 1,
        Damage = 2,
        Destroy = 3,
        Cop = 4,
        Release = 5,
        LandmarkLocalLand = 6,
        LandmarkMingleLand = 7,
        PayFine = 8
    }
}
