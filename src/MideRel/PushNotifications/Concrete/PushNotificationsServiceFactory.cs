/*
 * Always builds the Android push notification service. Both the created instance and the reported
 * type are AndroidPushNotificationsService, with no platform check.
 */
using System;
using MideRel.PushNotifications.Interfaces;

namespace MideRel.PushNotifications.Concrete
{
    public static class PushNotificationsServiceFactory
    {
        public static IPushNotificationsService CreatePushNotificationsService()
        {
            IPushNotificationsService sevice = new AndroidPushNotificationsService();

            return sevice;
        }

        public static Type GetPushNotificationsType()
        {
            return typeof(AndroidPushNotificationsService);
        }
    }
}
