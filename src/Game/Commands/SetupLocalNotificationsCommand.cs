/*
 * Rebuilds the device's local notifications from the current resource state. Execute clears every
 * previously scheduled local notification. Then, only when the player's energy is at or below the
 * threshold, it schedules a full-rolls reminder and a board-misses-you reminder for 24 hours
 * later. Each notification is titled with the build's product name when a build configuration
 * exists. Each also carries a serialized deep-link payload tagged with its analytics type.
 */
using System;
using BoardKings.DeepLink;
using BoardKings.Economy;
using BoardKings.Layouts;
using BoardKings.LoginSettings;
using BoardKings.Player;
using BoardKings.Timing;
using strange.extensions.command.impl;
using MideRel.Configuration.BuiltIn;
using MideRel.Configuration.Interfaces;
using MideRel.PushNotifications.Interfaces;

namespace BoardKings.Game.Commands
{
    /// <summary>
    /// Setting up the different various local notification
    /// We want to deal with all the logic in one command in the code.
    /// doing it in one command is more simple and that way we can understand
    /// the logic much better then having different things going in a lot of differnt classes.
    /// </summary>
    public class SetupLocalNotificationsCommand : Command
    {
        /// <summary>
        /// Energy of 10 or less queues the reminders; at 11 or more nothing is scheduled, since
        /// clearing has already run.
        /// </summary>
        private const int ENERGY_THRESHOLD_TO_QUEUE_NOTIFICATIONS = 10;
        private const float HOURS_TO_MISS_YOU_NOTIFICATION = 24;

        private const string NOTIFICATION_FULL_ROLLS = "Dice count full. Start rolling!";
        private const string NOTIFICATION_BOARD_MISSING_YOU = "Your board misses you, come visit!";

        private const string NOTIFICATION_TITLE = "Board Kings";

        private const string NOTIFICATION_ANALYTICS_TYPE_FULL_ROLLS = "FullRolls";
        private const string NOTIFICATION_ANALYTICS_TYPE_BOARD_MISSES_YOU = "BoardMissesYou";

        [Inject]
        public IPushNotificationsService PushNotificationsService { get; private set; }

        [Inject]
        public IResourcesModel ResourcesModel { get; set; }

        [Inject]
        public ILoginSettingsModel LoginSettingsModel { get; private set; }

        [Inject]
        public ILayoutQuestService LayoutQuestService { get; private set; }

        [Inject]
        public IServerTimeTranslator ServerTimeTranslator { get; private set; }

        [Inject]
        public IConfigurationManager ConfigurationManager { get; private set; }

        public override void Execute()
        {
            // Returns before clearing, so existing notifications stay in place until resources are
            // initialized.
            if (!ResourcesModel.IsInitialized)
            {
                return;
            }

            // Clearing first keeps repeated runs from piling up copies; each run reschedules from
            // scratch.
            PushNotificationsService.ClearLocalNotifications();

            SetupEnergyNotifications();
        }

        private void SetupEnergyNotifications()
        {
            if (ResourcesModel.Energy <= ENERGY_THRESHOLD_TO_QUEUE_NOTIFICATIONS)
            {
                // The delay comes from the login settings model, and ScheduleNotification adds it
                // to local DateTime.Now.
                var timeToFullRolls = LoginSettingsModel.GetTimeToNextFullRolls();
                ScheduleNotification(NOTIFICATION_FULL_ROLLS, timeToFullRolls, NOTIFICATION_ANALYTICS_TYPE_FULL_ROLLS);

                ScheduleNotification(NOTIFICATION_BOARD_MISSING_YOU, TimeSpan.FromHours(HOURS_TO_MISS_YOU_NOTIFICATION), NOTIFICATION_ANALYTICS_TYPE_BOARD_MISSES_YOU);
            }
        }

        private void ScheduleNotification(string message, TimeSpan timeFromNow, string payload = null)
        {
            var buildConfiguration = ConfigurationManager.GetConfiguration<BuildConfiguration>();
            var title = NOTIFICATION_TITLE;
            if (buildConfiguration != null)
            {
                title = buildConfiguration.ProductName;
            }

            // Fire time is local now plus the delay, for example now plus 24 hours for the
            // missing-you reminder; a null payload schedules with no data.
            PushNotificationsService.ScheduleLocalNotification(title, message, DateTime.Now + timeFromNow, payload == null ? null : GenerateNotificationDataPayload(payload));
        }

        public string GenerateNotificationDataPayload(string analyticsType)
        {
            var data = DeepLinkData.CreateWithGUIDId(analyticsType);
            return MideRel.Utils.JsonUtil.Serialize(data);
        }
    }
}
