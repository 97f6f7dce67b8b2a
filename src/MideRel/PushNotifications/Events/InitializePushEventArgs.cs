/*
 * Immutable result of push notification setup. It carries separate local and remote success flags
 * plus an optional device token and fail reason, both of which default to null.
 */
namespace MideRel.PushNotifications.Events
{
    public class InitializePushEventArgs
    {
        public InitializePushEventArgs(bool localSuccess, bool remoteSuccess, string deviceToken = null, string failReason = null)
        {
            this.LocalNotifiactionsSuccess = localSuccess;
            this.RemoteNotifiactionsSuccess = remoteSuccess;
            this.DeviceToken = deviceToken;
            this.FailReason = failReason;
        }

        public bool Success
        {
            // True only when both parts succeeded: local true with remote false gives false, even
            // when a device token was supplied.
            get { return this.LocalNotifiactionsSuccess && this.RemoteNotifiactionsSuccess; }
        }

        public bool LocalNotifiactionsSuccess { get; private set; }

        public bool RemoteNotifiactionsSuccess { get; private set; }

        public string DeviceToken { get; private set; }

        public string FailReason { get; private set; }
    }
}
