/*
 * Explicit values 0 to 7 pin each landing action's number, so reordering names would not change
 * them.
 */
namespace BoardKings.RemoteEventService.Messages.Data
{    
    public enum RealTimeLandingActionType
    {
        None            =   0,
        EnterJail       =   1,
        Occupy          =   2,
        Destroy         =   3,
        Damage          =   4,
        DidLeaveThroughAirPort =   5,
        ReleaseBuilding         =   6,
        IssueCop         =   7,
    };
}
