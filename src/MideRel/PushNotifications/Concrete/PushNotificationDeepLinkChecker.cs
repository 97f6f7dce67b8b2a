/*
 * Hands the notification payload the app was opened with, if any, to one callback, exactly once.
 * The constructor subscribes to GoogleCloudMessagingManager.notificationReceivedEvent and asks
 * GoogleCloudMessaging to check for notifications. The first event passes on its
 * "notificationData" string, then Disable unsubscribes and drops the callback. In the Unity editor
 * nothing is subscribed, and the callback is called at once with an empty string.
 */
using System;
using System.Collections.Generic;
using MideRel.Extensions;
using MideRel.Logs;
using Prime31;
using UnityEngine;

namespace MideRel.PushNotifications.Concrete
{
    public class PushNotificationDeepLinkChecker
    {
        private Action<string> _callback;
        private bool _disabled;

        public PushNotificationDeepLinkChecker(Action<string> callback)
        {
            this._callback = callback;
            this.StartCheck();
        }

        private void PassNativeDictionariesToCallback(Dictionary<string, object> dictionary)
        {
            // Stays null when the dictionary is null, when the key is missing, or when the value
            // is not a string.
            string notificationData = null;
            if (dictionary != null && dictionary.ContainsKey("notificationData"))
            {
                notificationData = dictionary["notificationData"] as string;
            }

            this._callback.SafeInvoke(notificationData);
            this.Disable();
        }

        public void Disable()
        {
            // Repeated calls do nothing, so calling Disable by hand after an event has fired is
            // harmless.
            if (this._disabled)
            {
                return;
            }

            this._disabled = true;
            GoogleCloudMessagingManager.notificationReceivedEvent -= this.PassNativeDictionariesToCallback;
            this._callback = null;
        }

        private void StartCheck()
        {
            if (Application.isEditor)
            {
                this._callback.SafeInvoke(string.Empty);
                return;
            }

            GoogleCloudMessagingManager.notificationReceivedEvent += this.PassNativeDictionariesToCallback;
            GoogleCloudMessaging.checkForNotifications();
        }
    }
}
