/*
 * Asks the push notification checker for a pending deep link and races its answer against a short
 * timer, resolving with null if the timer wins.
 */
using RSG;
using strange.extensions.signal.impl;
using BoardKings.Utils.DelayDispatch;
using MideRel.PushNotifications.Concrete;
using MideRel.Utils;

namespace BoardKings.DeepLink
{
	public class DeepLinkModel : IDeepLinkModel
	{
		/// <summary>
		/// Seconds before the fallback disables the native checker and resolves null.
		/// </summary>
		private const float TIMEOUT = 0.25f;
		private const string DEFAULT_PUSH_ANALYTICS_TYPE = "Push";

		[Inject] public IDelayedDispatcher DelayedDispatcher { get; set; }

		private string _latestPushDataString;

		public DeepLinkModel()
		{
		}

		public IPromise<DeepLinkData> CheckForDeepLinks()
		{
			Promise<DeepLinkData> actualPromise = new Promise<DeepLinkData>();

			var nativeChecker = new PushNotificationDeepLinkChecker(
				(notificationDataString) =>
				{
					DeepLinkData result = null;

					bool dataExists = !string.IsNullOrEmpty(notificationDataString);
					// A payload identical to the previous one resolves null, so the same push is
					// not handled twice.
					bool dataIsNew = _latestPushDataString != notificationDataString;
					if (dataExists && dataIsNew)
					{
						result = JsonUtil.Deserialize<DeepLinkData>(notificationDataString);

						// Payloads without an analytics type are tagged as push.
						if (result.AnalyticsType == null)
						{
							result = new DeepLinkData(result.Id, DEFAULT_PUSH_ANALYTICS_TYPE);
						}
					}

					// Remembered even when empty, so an empty report resets duplicate detection.
					_latestPushDataString = notificationDataString;
					actualPromise.Resolve(result);
				});

			IPromise<DeepLinkData> fallbackPromise = DelayedDispatcher.DelayedPromise(TIMEOUT)
				.Then<DeepLinkData>(() =>
				{
					nativeChecker.Disable();
					return Promise<DeepLinkData>.Resolved(null);
				});

			// Settles with whichever promise resolves first.
			return Promise<DeepLinkData>.Race(actualPromise, fallbackPromise);

		}
	}
}
