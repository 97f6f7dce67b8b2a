/*
 * Registers promotion popups by ID, downloads their images on demand and dispatches a popup signal
 * once they are ready. Sequential promotions are rebuilt as a batch and shown in serial order;
 * standalone ones are added one at a time. Every wrapper sits in one shared list that ID lookups
 * search. LoadPromotion puts a loading overlay up and stores a promise on the wrapper.
 * ShowPromotion waits on that promise before calling ShowPopup, so a promotion loaded earlier is
 * shown straight from its stored result without fetching again.
 */
namespace BoardKings.Promotion
{
	using BoardKings.Analytics;
	using BoardKings.GUI.Overlay;
	using BoardKings.GUI.Popup;
	using BoardKings.GUI.Popup.Signals;
	using BoardKings.GUI.Shop.Communication.Signals;
	using BoardKings.Logs;
	using BoardKings.LoginSettings;
	using BoardKings.Navigation;
	using BoardKings.Services;
	using BoardKings.Shop;
	using MideRel.Extensions;
	using MideRel.Logs;
	using RSG;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;

	public class PromotionManager : IPromotionManager
	{
		/// <summary>
		/// Stays null until the first non-empty sequential batch; each entry's index equals its
		/// SerialNumber.
		/// </summary>
		public PromotionWrapper[] SequentialPromotions { get; private set; }

		[Inject]
		public ShowPopupSignal ShowPopupSignal { get; private set; }

		[Inject]
		public LoadingPopupSignal LoadingPopupSignal { get; private set; }

		[Inject]
		public IBKLoggingService BKLoggingService { get; private set; }

		[Inject]
		public IOverlayManager LoadingOverlayManager { get; private set; }

		[Inject]
		public IShopModel ShopModel { get; set; }

		[Inject]
		public IImageFetchingService ImageFetcher { get; set; }

		[Inject]
		public IBKAnalyticsManager BKAnalyticsManager { get; set; }

		private const string PROMOTION_NOT_AVAILABLE = "Promotion was not provied at login";
		private const string PROMOTION_NOT_FOUND = "Promotion {0} was not found";
		private const string PROMOTION_FAILD_INITIALIZATION = "Promotion {0} could not initialize";
		private const string OVERLAY_EXCEPTION = "Promotion manager triggered an Overlay exception {0}";
		private const string BUTTON_NAME_FORMAT = "PromotionButton_{0}";
		private const string LOGGER_PREFIX = "PromotionManager";

		private IJellyLogger _logger;

		private string _loadingOverlayToken;

		/// <summary>
		/// Index into SequentialPromotions of the next promotion ShowNextPromotion will show; it
		/// moves only when a promotion is shown with isSequential set.
		/// </summary>
		private int _nextPromotionSerialNumber;

		/// <summary>
		/// Holds every registered wrapper, sequential and standalone. GetPromoPopup and
		/// ShowPromotion return the first wrapper whose ID matches.
		/// </summary>
		private readonly List<PromotionWrapper> _allPromotions = new List<PromotionWrapper>();

		[PostConstruct]
		public void PostConstruct()
		{
			// Runs after injection, so the logging service is set; the logger must exist before
			// any overlay or billing failure is logged.
			_logger = BKLoggingService.GetLogger(LOGGER_PREFIX);
		}

		public void InitializeSequentialPopups(PromotionPopupData[] promotionPopupsData)
		{
			// A null or empty batch leaves the previous sequential promotions and the serial
			// counter as they were.
			if (promotionPopupsData.IsNullOrEmpty())
			{
				return;
			}

			// Only the old sequential wrappers leave the shared list; standalone promotions
			// registered earlier stay findable.
			RemovePopups(SequentialPromotions);

			_nextPromotionSerialNumber = 0;

			SequentialPromotions = new PromotionWrapper[promotionPopupsData.Length];

			for (int i = 0; i < SequentialPromotions.Length; i++)
			{
				SequentialPromotions[i] = CreateNewPromotionWrapper(promotionPopupsData[i], i);
			}

			// Adds the new batch to the shared list in serial order.
			_allPromotions.AddRange(SequentialPromotions);
		}

		/// <summary>
		/// Returns the already registered wrapper when the ID is known, and in that case the
		/// isReusable argument has no effect.
		/// </summary>
		public PromotionWrapper InitializeStandalonePopup(PromotionPopupData promotionPopupData, bool isReusable = false)
		{
			if (promotionPopupData == null)
			{
				return null;
			}

			var promo = GetPromoPopup(promotionPopupData.PromoPopupID);
			if (promo != null)
				return promo;

			// Serial number -1 marks a standalone promotion, which ShowNextPromotion never reaches
			// by index.
			PromotionWrapper promotionPopupWrapper = CreateNewPromotionWrapper(promotionPopupData, -1, isReusable);
			_allPromotions.Add(promotionPopupWrapper);

			return promotionPopupWrapper;
		}

		public void SetIsReusable(string promotionId, bool isReusable)
		{
			var popup = GetPromoPopup(promotionId);

			if (popup == null)
				return;

			popup.IsReusable = isReusable;
		}

		private PromotionWrapper GetPromoPopup(string promotionId)
		{
			PromotionWrapper promotion = _allPromotions.FirstOrDefault(promo => promo.Data.PromoPopupID == promotionId);

			return promotion;
		}

		private void RemovePopups(PromotionWrapper[] promotions)
		{
			if (promotions.IsNullOrEmpty())
			{
				return;
			}

			for (int i = 0; i < promotions.Length; i++)
			{
				_allPromotions.Remove(promotions[i]);
			}
		}

		/// <summary>
		/// Builds a wrapper in the Uninitialized state, with one button image slot per button URL;
		/// data.Buttons must not be null because its Length is read.
		/// </summary>
		private PromotionWrapper CreateNewPromotionWrapper(PromotionPopupData data, int serialNumber, bool isReusable = false)
		{
			PromotionWrapper promotionWrapper = new PromotionWrapper();

			promotionWrapper.Data = data;
			promotionWrapper.ReadyState = PromotionAssetsStateType.Uninitialized;
			promotionWrapper.BackgroundImage = new FetchingImageData(data.BackgroundUrl);
			promotionWrapper.ButtonImages = new PromotionButtonImageData[data.Buttons.Length];
			promotionWrapper.SerialNumber = serialNumber;
			promotionWrapper.IsReusable = isReusable;

			for (int i = 0; i < promotionWrapper.ButtonImages.Length; i++)
			{
				string url = data.Buttons[i].ButtonImageURL;
				promotionWrapper.ButtonImages[i] = new PromotionButtonImageData(url);
			}

			return promotionWrapper;
		}

		/// <summary>
		/// Reports an analytics failure and returns on any missing ID, empty registry or unknown
		/// ID. Otherwise it loads the assets if needed and shows the popup when the ready promise
		/// resolves.
		/// </summary>
		public void ShowPromotion(string promotionId, PromotionTriggerByType triggerBy, bool isSequential = false)
		{
			if (string.IsNullOrEmpty(promotionId))
			{
				BKAnalyticsManager.SendPromotionFailEvent(string.Empty, PromotionFailReasonType.NoPromotionId, PROMOTION_NOT_AVAILABLE);
				return;
			}

			if (_allPromotions.IsNullOrEmpty())
			{
				BKAnalyticsManager.SendPromotionFailEvent(string.Empty, PromotionFailReasonType.FailedSetup, PROMOTION_NOT_AVAILABLE);
				return;
			}

			PromotionWrapper promotion = _allPromotions.FirstOrDefault(promo => promo.Data.PromoPopupID == promotionId);
			if (promotion == null)
			{
				BKAnalyticsManager.SendPromotionFailEvent(promotionId, PromotionFailReasonType.DidNotFind, string.Format(PROMOTION_NOT_FOUND, promotionId));
				return;
			}

			// Example: for three sequential promotions, showing serial 0 sets the counter to 1;
			// after serial 2 it is 3, and ShowNextPromotion then stops.
			if (isSequential)
			{
				_nextPromotionSerialNumber = promotion.SerialNumber + 1;
			}

			// Only the first request starts a load and the loading popup. Later calls reuse the
			// stored promise, so a failed load is reported again from its stored rejection and is
			// not retried.
			if (promotion.ReadyState == PromotionAssetsStateType.Uninitialized)
			{
				LoadingPopupSignal.Dispatch(PopupType.Promotion);
				LoadPromotion(promotion);
			}

			if (promotion.ReadyState == PromotionAssetsStateType.Uninitialized || promotion.PromotionReadyPromise == null)
			{
				BKAnalyticsManager.SendPromotionFailEvent(promotionId, PromotionFailReasonType.FailedSetup, string.Format(PROMOTION_FAILD_INITIALIZATION, promotionId));
				return;
			}

			// The promise may already be settled, in which case the popup or failure event follows
			// straight away.
			promotion.PromotionReadyPromise.Then(() =>
			{
				ShowPopup(promotion, triggerBy);
			})
			.Catch((exception) =>
			{
				BKAnalyticsManager.SendPromotionFailEvent(promotionId, PromotionFailReasonType.FailedLoading, exception.Message);
			});
		}

		public void ShowNextPromotion(PromotionTriggerByType triggerBy)
		{
			// Returns when there is no batch or the counter has passed the last index.
			if (SequentialPromotions.IsNullOrEmpty() || SequentialPromotions.Length <= _nextPromotionSerialNumber)
			{
				return;
			}

			ShowPromotion(SequentialPromotions[_nextPromotionSerialNumber].Data.PromoPopupID, triggerBy, isSequential: true);
		}

		/// <summary>
		/// Fetches the background and every button image together. When all succeed it marks the
		/// wrapper Success and, if any button buys in-app, also waits for billing before the ready
		/// promise resolves.
		/// </summary>
		private void LoadPromotion(PromotionWrapper promotion)
		{
			Promise loadImagesPromise = new Promise();
			string overlayToken = null;

			try
			{
				// Each load keeps its own overlay token, so overlapping loads each hide their own
				// overlay.
				LoadingOverlayManager.Show(OverlayType.Transparent, out overlayToken, null, true);
			}
			catch (Exception e)
			{
				_logger.Log(string.Format(OVERLAY_EXCEPTION, e.Message), LogLevelType.Exception);
			}

			// Each Then stores its sprite on the wrapper before Promise.All completes.
			var loadingList = new List<IPromise<Sprite>>();
			loadingList.Add(
				ImageFetcher
				.LoadImage(promotion.BackgroundImage.Url, 50f)
				.Then((Sprite sprite) =>
				{
					promotion.BackgroundImage.Sprite = sprite;
				}));

			PromotionButtonImageData[] buttonImages = promotion.ButtonImages;
			if (!buttonImages.IsNullOrEmpty())
			{
				for (int i = 0; i < promotion.ButtonImages.Length; i++)
				{
					// Copies the loop index so each callback writes to its own slot.
					int cachedIndex = i;
					buttonImages[i].ButtonName = string.Format(BUTTON_NAME_FORMAT, i);
					loadingList.Add(
						ImageFetcher
						.LoadImage(buttonImages[cachedIndex].Url, 50f)
						.Then((Sprite sprite) =>
						{
							buttonImages[cachedIndex].Sprite = sprite;
						}));
				}
			}

			// Both callbacks copy this load's token into the shared field just before
			// DoneLoadingImages reads it.
			Action onSuccess = () =>
			{
				_loadingOverlayToken = overlayToken;
				DoneLoadingImages(true, loadImagesPromise);
			};

			Action<string> onFail = (failMessage) =>
			{
				_loadingOverlayToken = overlayToken;
				DoneLoadingImages(false, loadImagesPromise, failMessage);
			};

			// Set before the All chain is attached. If the fetches have already finished, the Then
			// runs at once and its Success or failure state must not be overwritten afterwards.
			promotion.ReadyState = PromotionAssetsStateType.Pending;

			// A single rejected fetch rejects the whole set, so the state becomes failed and the
			// ready promise is rejected with that message.
			Promise<Sprite>
			.All(loadingList)
			.Then((unused) =>
			{
				promotion.ReadyState = PromotionAssetsStateType.Success;
				if (IsInAppAction(promotion))
				{
					WaitForBilling(onSuccess, onFail);
				}
				else
				{
					onSuccess();
				}
			})
			.Catch((Exception exception) =>
			{
				promotion.ReadyState = PromotionAssetsStateType.Failiure;
				onFail(exception.Message);
			});

			// Assigned after the chain, so ShowPromotion always finds a promise even when loading
			// finished at once.
			promotion.PromotionReadyPromise = loadImagesPromise;
		}

		/// <summary>
		/// Hides the overlay first, logging any exception, so the promise is settled even if hiding
		/// fails.
		/// </summary>
		private void DoneLoadingImages(bool success, Promise loadImagesPromise, string failMessage = "")
		{
			try
			{
				LoadingOverlayManager.Hide(_loadingOverlayToken);
			}
			catch (Exception e)
			{
				_logger.Log(string.Format(OVERLAY_EXCEPTION, e.Message), LogLevelType.Exception);
			}

			if (success)
			{
				loadImagesPromise.Resolve();
			}
			else
			{
				loadImagesPromise.Reject(new Exception(failMessage));
			}
		}

		/// <summary>
		/// True when any button's action is an in-app purchase; a null button array counts as none.
		/// </summary>
		private bool IsInAppAction(PromotionWrapper promotion)
		{
			if (promotion.Data.Buttons == null)
			{
				return false;
			}

			for (int i = 0; i < promotion.Data.Buttons.Length; i++)
			{
				if (promotion.Data.Buttons[i].PopupAction == NavigationActionType.InAppPurchase)
				{
					return true;
				}
			}

			return false;
		}

		private const string BILLING_WAIT_FAIL = "Cant show promotion popup, billing failed to load {0}";

		/// <summary>
		/// A billing failure rejects the ready promise even though the wrapper's state is already
		/// Success.
		/// </summary>
		private void WaitForBilling(Action onSuccess, Action<string> onFail)
		{
			ShopModel.BillingInitializationPromise.Then(() =>
			{
				onSuccess.SafeInvoke();
			})
			.Catch((exception) =>
			{
				string errorMessage = string.Format(BILLING_WAIT_FAIL, exception.Message);
				_logger.Log(errorMessage, LogLevelType.Exception);
				// The same message is logged at both exception and error level.
				_logger.Log(errorMessage, LogLevelType.Error);
				onFail.SafeInvoke(errorMessage);
			});
		}

		/// <summary>
		/// Stores the trigger on the wrapper, which is the popup's payload, before dispatching at
		/// regular priority.
		/// </summary>
		private void ShowPopup(PromotionWrapper promotion, PromotionTriggerByType triggerBy)
		{
			promotion.TriggerBy = triggerBy;
			ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.Promotion, promotion, PopupPriorityType.Regular));
		}
	}
}
