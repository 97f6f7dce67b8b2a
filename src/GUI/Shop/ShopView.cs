/*
 * Displays the shop. It instantiates a ShopProxy prefab from Resources under its own transform,
 * lays bundle items out through it, and reports item clicks and close clicks through its two
 * events. Initialize must run before InitializeProxy, which builds the proxy with the stored
 * section order. InitializeProxy must run before ShowPanel, snapping, the sale timer methods or
 * purchase effects, because they all use _proxy. Special offer data may arrive earlier; it is
 * stored and reapplied on each ShowPanel.
 */
using System;
using System.Collections.Generic;
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Economy;
using BoardKings.GUI.Shop;
using BoardKings.LoginSettings;
using BoardKings.Player;
using BoardKings.Shop;
using BoardKings.Utils;
using BoardKings.Timing;
using MideRel.Extensions;
using MideRel.Logs;
using UnityEngine;
using BoardKings.Utils.Animation;
using RSG;

namespace BoardKings.GUI.Shop
{
	public class ShopView : strange.extensions.mediation.impl.View, Timing.SaleTimer.ISaleTimerConsumer
	{
		[Serializable]
		private class PurchaseItemParticleRatio
		{
			[SerializeField]
			public PurchaseItemType ItemType;
			[SerializeField]
			public float ParticlesPerUnit;
		}
		
		public enum ShopModeType
		{
			Full,
			InGameOnly,
			InAppFail,
			InGameAndStore,
			PremiumStore,
		}

		/// <summary>
		/// For 1 day, 2 hours, 3 minutes and 4 seconds, SetSaleTime shows SALE ENDS IN - 1d
		/// 02:03:04; with under a day left, 5:03:04 shows SALE ENDS IN - 05:03:04.
		/// </summary>
		private const string TICKER_TEXT_FORMAT = "SALE ENDS IN - {0}d {1:00}:{2:00}:{3:00}";
		private const string TICKER_TEXT_NO_DAYS_FORMAT = "SALE ENDS IN - {0:00}:{1:00}:{2:00}";
		private const string TICKER_ENDING_TEXT = "SALE ENDING..";
		private const int DAYS_FOR_TICKING = 0;
		private const float SCROLL_TO_ELEMENT_SPEED = 0.8f;

		public event Action<ItemsBundle> OnShopItemClick;
		public event Action OnShopCloseButtonClick;
		
		[SerializeField]
		private string _proxyLoadPath;
		[Tooltip("Set how much particles to emit per purchased resource unit")]
		[SerializeField]
		private PurchaseItemParticleRatio[] _purchaseParticleEffectRatios;
		[SerializeField]
		private Color _normalPriceColor;

		private BoardKings.Services.IImageProvider _imageProvider;
		private Action<ShopItem, PurchaseItemType, long> _particleEffectPlayer;
		private IJellyLogger _logger;
		private Func<BKResource, bool> _canAffordFunc;
		private List<ItemsBundle> _itemsBundles;
		private SpecialOfferWrapper _specialOfferData;

		private ShopProxy _proxy;
		/// <summary>
		/// Maps a section type to the index of the scroll panel child holding an enabled
		/// ShopSnapper of that type; InitializeSnapDic fills it.
		/// </summary>
		private Dictionary<ShopSectionType, int> _snapToIndexDic = new Dictionary<ShopSectionType, int>();

		private List<ShopSectionType> _bundlesSectionsOrder; 

		private static readonly int AnimationStateClose = Animator.StringToHash("Close");
        private static readonly int AnimationStartTutorialMode = Animator.StringToHash("ShopTutorialMode");

		/// <summary>
		/// Only stores its arguments, so it must come before InitializeProxy and SetupShopBundles,
		/// which read them.
		/// </summary>
		public void Initialize(BoardKings.Services.IImageProvider imageProvider, Action<ShopItem, PurchaseItemType, long> particleEffectPlayer, List<ItemsBundle> itemsBundles, List<ShopSectionType> bundlesSectionsOrder, IJellyLogger logger, Func<BKResource, bool> canAffordFunc)
		{
			_particleEffectPlayer = particleEffectPlayer;
			_logger = logger;
			_itemsBundles = itemsBundles;
			_canAffordFunc = canAffordFunc;
			_bundlesSectionsOrder = bundlesSectionsOrder;
			_imageProvider = imageProvider;
		}

		/// <summary>
		/// In-app purchases are enabled only in Full mode, and the billing-failed holder is shown
		/// only in InAppFail mode.
		/// </summary>
		public void ShowPanel(IShopQuery shopQuery, ShopModeType viewMode = ShopModeType.Full)
		{
			GameObjectUtils.SafeSetActive(gameObject, true);

			SetInnAppActivity(viewMode == ShopModeType.Full);
			_proxy.BillingFailedHolder.SetActive(viewMode == ShopModeType.InAppFail);

			SetupSpecialOffer(_specialOfferData);
			SetupShopBundles(shopQuery, viewMode);
		}

		/// <summary>
		/// An unregistered section resolves to index 0. When immediately is false, the scroll
		/// animates at SCROLL_TO_ELEMENT_SPEED after the delay.
		/// </summary>
		public void SnapToElement(ShopSectionType itemToSnap, bool immediately = true, float delayBeforeSnap = 0f)
		{
			var elementIndex = GetSnapElementIndex(itemToSnap);
            if (immediately)
            {
                _proxy.SnappingScrollRect.ImmediatelySnapToElement(elementIndex);
            }
            else
            {
                _proxy.SnappingScrollRect.FocusElement(elementIndex, SCROLL_TO_ELEMENT_SPEED, delayBeforeSnap);
            }
		}

        /// <summary>
        /// Entering tutorial mode returns null. Leaving it returns the BasicAnimationState exit
        /// promise for Close, so callers can wait for the overlay to finish.
        /// </summary>
        public IPromise TutorialShopMode(bool tutorialMode)
        {
            if (tutorialMode)
            {
                _proxy.TutorialOverlayAnimator.SetTrigger(AnimationStartTutorialMode);
            }
            else
            {
                _proxy.TutorialOverlayAnimator.SetTrigger(AnimationStateClose);
                return _proxy.TutorialOverlayAnimator.GetBehaviour<BasicAnimationState>().GetExitPromise(AnimationStateClose);
            }
            return null;
        }
		
		public void HidePanel()
		{
			GameObjectUtils.SafeSetActive(gameObject, false);
		}

		/// <summary>
		/// Particles start from the first proxy item whose bundle has the purchased bundle's
		/// JellyPackageID, once per purchased resource; a null bundle or no match plays nothing.
		/// </summary>
		public void PlayPurchaseEffects(ItemsBundle bundle, List<PurchasedItem> resources)
		{
			if (bundle == null)
			{
				return;
			}
			ShopItem shopItem = null;
			for (int i = 0; shopItem == null && i < _proxy.AllItems.Count; i++)
            {
                var item = _proxy.AllItems[i];
                if (item.Bundle != null && item.Bundle.JellyPackageID == bundle.JellyPackageID)
                {
                    shopItem = item;
                }
			}
			if (shopItem == null)
			{
				return;
			}

			foreach (var purchasedItems in resources)
			{
				var particleAmount = GetParticleAmount(purchasedItems.ItemType, purchasedItems.Amount);
				_particleEffectPlayer.Invoke(shopItem, purchasedItems.ItemType, particleAmount);
			}
		}

		/// <summary>
		/// Later calls return early while a proxy exists. The sale ticker starts hidden and empty
		/// until the sale timer methods fill it. The snap table is built last, after the proxy's
		/// layout is fitted to the screen.
		/// </summary>
		public void InitializeProxy(global::Utils.GUI.ICanvasScreenManager canvasScreenManager)
		{
			if (_proxy != null)
			{
				return;
			}

			var proxyFromResources = Resources.Load<ShopProxy>(_proxyLoadPath);
			_proxy = Instantiate(proxyFromResources, gameObject.transform, false);
			_proxy.transform.localScale = Vector3.one;
			_proxy.SaleTicker.text = string.Empty;
			_proxy.SaleTickerHolder.SetActive(false);
			
			_proxy.Init(_bundlesSectionsOrder, CloseButtonOnClick);

			foreach (var shopItem in _proxy.AllItems)
			{
				shopItem.OnClick += ShopItemOnClick;
			}

			_proxy.AdjustUIToScreenSize(canvasScreenManager);
			InitializeSnapDic();
		}

		/// <summary>
		/// The offer's click goes through the same snapping and dragging guard as regular items.
		/// Without a proxy, only the data is stored.
		/// </summary>
		public void SetupSpecialOffer(SpecialOfferWrapper specialOfferData)
		{
		    _specialOfferData = specialOfferData;
			if (_proxy != null)
            {
                _proxy.SpecialOfferView.Initialize(specialOfferData, () => { InnerShopItemOnClick(specialOfferData.Data.StoreBundle);});
            }
		}

		private int GetSnapElementIndex(ShopSectionType type)
		{
			int index = 0;
			_snapToIndexDic.TryGetValue(type, out index);
			return index;
		}

		/// <summary>
		/// The first matching ratio entry wins, and types with no entry keep one particle per unit.
		/// The product is truncated: 500 units at 0.1 give 50, and 5 units give 0.
		/// </summary>
		private long GetParticleAmount(PurchaseItemType itemType, long units)
		{
			var result = units;
			foreach (var ratio in _purchaseParticleEffectRatios)
			{
				if (ratio.ItemType == itemType)
				{
					result = (long)(units * ratio.ParticlesPerUnit);
					break;
				}
			}
			return result;
		}

		public void CloseButtonOnClick()
		{
			OnShopCloseButtonClick.SafeInvoke();
		}

		public void SetActiveSaleTimer(bool active)
		{
			_proxy.SaleTickerHolder.SetActive(active);
		}

		public void SetSaleTime(TimeSpan timeSpan)
		{
			if (timeSpan.Days > DAYS_FOR_TICKING)
			{
				_proxy.SaleTicker.text = string.Format(TICKER_TEXT_FORMAT, timeSpan.Days, timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
			}
			else
			{
				_proxy.SaleTicker.text = string.Format(TICKER_TEXT_NO_DAYS_FORMAT, timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
			}
		}

		public void SetSaleEnd()
		{
			_proxy.SaleTicker.text = TICKER_ENDING_TEXT;
		}

		private void ShopItemOnClick(ShopItem item)
		{
			InnerShopItemOnClick(item.Bundle);
		}

		/// <summary>
		/// Clicks that arrive while the scroll rect is snapping or being dragged are dropped, so
		/// ending a scroll gesture over an item does not start a purchase.
		/// </summary>
		private void InnerShopItemOnClick(ItemsBundle bundle)
		{
			if (_proxy.SnappingScrollRect.IsSnapping || _proxy.SnappingScrollRect.IsDragging)
			{
				return;
			}

			OnShopItemClick.SafeInvoke(bundle);
		}

		/// <summary>
		/// Detaches the item click handlers added in InitializeProxy and clears _proxy, so
		/// InitializeProxy can build a new one.
		/// </summary>
		private void Cleanup()
		{
			if (_proxy != null)
			{
				_proxy.Cleanup();

				foreach (var shopItem in _proxy.AllItems)
				{
					shopItem.OnClick -= ShopItemOnClick;
				}

				Destroy(_proxy);
				_proxy = null;
			}
		}

		/// <summary>
		/// For each item the proxy laid out, a null bundle hides the item's parent object;
		/// otherwise the parent is shown and the item is filled from its bundle.
		/// </summary>
		public void SetupShopBundles(IShopQuery shopQuery, ShopModeType viewMode = ShopModeType.Full)
		{
		    Dictionary<ShopItem, ItemsBundle> shopItemsMapping = _proxy.LayoutShopView(_itemsBundles, viewMode, shopQuery);

		    foreach (var shopItem in shopItemsMapping.Keys)
		    {
		        bool itemHasBundle = shopItemsMapping[shopItem] != null;
		        GameObjectUtils.SafeSetActive(shopItem.transform.parent.gameObject, itemHasBundle);

		        if (!itemHasBundle)
		        {
		            continue;
		        }

		        var itemsBundle = shopItemsMapping[shopItem];
		        SetupShopItemWithBundle(shopItem, itemsBundle);
		    }
		}
		

        /// <summary>
        /// When the bundle has an image URL, the image is fetched asynchronously and applied once
        /// the promise resolves, after the rest of the item is shown.
        /// </summary>
        private void SetupShopItemWithBundle(ShopItem shopItem, ItemsBundle itemsBundle)
		{
			shopItem.DisplayBundle(itemsBundle, spriteForPurchaseItemType, _canAffordFunc,
				_normalPriceColor);
			shopItem.InitializeBadgeSystem();
            if (itemsBundle.ImageUrl.IsNullOrEmpty())
            {
                return;
            }
            _imageProvider.GetImageSprite(itemsBundle.ImageUrl)
                .Then(sprite =>
                {
                    shopItem.DisplayBundleImage(sprite);
                });
		} 

		/// <summary>
		/// Keys, energy and premium map to proxy icons; any other type gets null.
		/// </summary>
		private Sprite spriteForPurchaseItemType(PurchaseItemType itemType)
		{
			switch (itemType)
			{
				case PurchaseItemType.Keys:
					return _proxy.ShopIconKey;
				case PurchaseItemType.Energy:
					return _proxy.ShopIconRoll;
				case PurchaseItemType.Premium:
					return _proxy.ShopIconGem;
				default:
					return null;
			}
		}

        private void SetInnAppActivity(bool isActive)
		{
            _proxy.SetInAppPurchasesAvailability(isActive);
        }

        /// <summary>
        /// Records each enabled ShopSnapper under the index of its direct child of the scroll
        /// panel; Dictionary.Add throws if two enabled snappers share a SnapType.
        /// </summary>
        private void InitializeSnapDic()
		{
			var numOfSanppers = _proxy.ScrollPanel.childCount;
			for (int i = 0; i < numOfSanppers; i++)
			{
				var snappers = _proxy.ScrollPanel.GetChild(i).GetComponents<ShopSnapper>();
				if (snappers != null)
				{
					for (int j = 0; j < snappers.Length; j++)
					{
						var snapper = snappers[j];
						if (snapper.enabled)
						{
							_snapToIndexDic.Add(snapper.SnapType, i);
						}
					}
				}
			}
		}

		/// <summary>
		/// Cleanup runs after the base destroy handling, and then the stored delegates and bundle
		/// list are dropped.
		/// </summary>
		protected override void OnDestroy()
		{
			base.OnDestroy();

			Cleanup();
			_particleEffectPlayer = null;
			_logger = null;

			_itemsBundles = null;
			_canAffordFunc = null;
		}
	}
}
