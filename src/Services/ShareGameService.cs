/*
 * Shares an invite through an Android share manager created after injection, logging under the
 * service's own name.
 */
using BoardKings.Logs;
using BoardKings.LoginSettings;
using MideRel.Logs;
using MideRel.ShareGame;

namespace BoardKings.Services
{
    public class ShareGameService : IShareGameService
    {
        private const string SERVICE_INIT_ERROR = "ShareGameService preconditions not met";

        private IShareGameManager _shareManager;
        private IJellyLogger _logger;

        [Inject]
        public IBKLoggingService BKLoggingService { get; private set; }

        [PostConstruct]
        public void Initialize()
        {
            this._shareManager = new AndroidShareGameManager();
            this._logger = this.BKLoggingService.GetLogger(ToString());
        }

        public bool ShareGame(InviteMetaData friendshipData)
        {
            // A null manager or invite is logged and reported as false; otherwise ShareURL fills
            // the {0} slot of InviteMessageFormat and the manager's result is returned.
            if (this._shareManager == null || friendshipData == null)
            {
                this._logger.Log(SERVICE_INIT_ERROR, LogLevelType.Error);
                return false;
            }
            return this._shareManager.ShareMessage(friendshipData.InviteTitle, string.Format(friendshipData.InviteMessageFormat, friendshipData.ShareURL));
        }
    }
}
