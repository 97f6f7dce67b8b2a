// Stand-in for the Prime31 Google Cloud Messaging plugin (Prime31): no push token and no notification opened the app.
using System;
using System.Collections.Generic;

namespace Prime31
{
    public static class GoogleCloudMessaging
    {
        // No notification launched the app, so nothing is received.
        public static void checkForNotifications() { }
    }

    public static class GoogleCloudMessagingManager
    {
        public static event Action<Dictionary<string, object>> notificationReceivedEvent;
    }
}
