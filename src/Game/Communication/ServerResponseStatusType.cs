/*
 * Short-backed server status codes: OK is 200 and failures run from 500 to 511, so any other
 * number has no named member.
 */
namespace BoardKings.Game.Communication {
  public enum ServerResponseStatusType : short {
    OK                      = 200,

    InvalidRequest          = 500,
    NullRequest             = 501,
    SessionExpired          = 502,
    OutOfEnergy             = 503,
    NotEnoughResources      = 504,
    ServerOutdated          = 505,
    ClientOutdated          = 506,
    ParsingError            = 507,

    /// <summary>
    /// Codes continue without a gap after ParsingError at 507.
    /// </summary>
    LoginValidationError           = 508,
    InvalidActionInTutorial        = 509,
    NameContainsForbiddenWords     = 510,
    UnsyncedData                   = 511
  }
}
