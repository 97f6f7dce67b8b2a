/*
 * Plain property bag holding state shared by the login-step commands, with no logic of its own.
 * StartSocialLoginCommand stores SocialLoginPromise and ThirdPartyId here, the wait commands read
 * the promises, and StartupSequenceCompleteCommand sets LoginSequenceFinished. Values stay null,
 * false or zero until something writes them.
 */
using BoardKings.Game.Communication;
using strange.extensions.promise.api;


namespace BoardKings.Game.StartupSequence.Context
{
    public class LoginContext
    {
        public string FacebookId { get; set; }
        public string FacebookAccessToken { get; set; }
        public string ThirdPartyId { get; set; }
        public string FacebookBusinessToken { get; set; }
        public string CountryCode { get; set; }
        public ServerResponseLogin LoginResponse { get; set; }
        public int? SelectedAvatarId { get; set; }
        public string ChosenPlayerName { get; set; }
        public IPromise SocialLoginPromise { get; set; }
        public IPromise PreLoginPromise { get; set; }
        public bool PreTutorialLoginOccured { get; set; }
        public bool JustFinishedTutorial { get; set; }
        public bool RecivedFacebookReward { get; set; }
        public bool LoginSequenceFinished { get; set; }
    }
}
