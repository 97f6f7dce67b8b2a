/*
 * Shows one special offer card. Initialize fills the price, image and per-currency amounts from
 * the offer's store bundle, and registers the card with the sale timer only when the offer shows a
 * timer. The timer then pushes the remaining time through SetSaleTime and the end of the sale
 * through SetSaleEnd. PressedBuy calls the action stored by Initialize.
 */
using UnityEngine;
using UnityEngine.UI;
using BoardKings.Timing;
using System;
using MideRel.Extensions;
using BoardKings.Utils;
using BoardKings.Billing;
using BoardKings.GUI;
using BoardKings.Shop;

namespace BoardKings.GUI.Shop
{
    public class ShopSpecialOfferView : MonoBehaviour, Timing.SaleTimer.ISaleTimerConsumer
    {
        private const string TICKER_TEXT_FORMAT = "{0} DAYS";
        private const string TICKER_TEXT_NO_DAYS_FORMAT = "{0:00}:{1:00}:{2:00}";
        private const string TICKER_TEXT_NO_HOURS_FORMAT = "{0:00}:{1:00}";
        private const string TICKER_TEXT_NO_MINUTES_FORMAT = "{0:00}";
        private const string TICKER_ENDING_TEXT = "SPECIAL OFFER ENDING..";
        private const string TICKER_TEXT_SALE = "SALE ENDS IN";

        /// <summary>
        /// Above this many days, the ticker shows only a day count.
        /// </summary>
        private const int DAYS_FOR_TICKING = 1;

        [SerializeField] private ShopItemText _rollsItemText;
        [SerializeField] private ShopItemText _gemsItemText;
        [SerializeField] private ShopItemText _coinsItemText;
        [SerializeField] private Image _specialOfferImage;
        [SerializeField] private Text _specialOfferTimerLabel;
        [SerializeField] private Text _specialOfferTimerLabelFixed;
        [SerializeField] private Text _priceLabel;
        [SerializeField] private SaleItemController _saleItemController;

        private Action _buyAction;

        public void Initialize(SpecialOfferWrapper specialOffer, Action buyAction)
        {
            // Hidden first so every early return leaves the card hidden; it is shown only after
            // all fields are filled.
            gameObject.SetActive(false);
            
            // Card wasn't initialized or the data is corrupted, don't show any offer.
            if (specialOffer == null || specialOffer.Data.StoreBundle == null)
            {
                return;
            }
            
            // only show the sale timer if there is a date set in the dashboard
            if (specialOffer.Data.SpecialOfferShowTimer)
            {
                specialOffer.SaleTimer.AddConsumer(this);
            }

            var itemsBundle = specialOffer.Data.StoreBundle;
            _buyAction = buyAction;
            _specialOfferTimerLabel.gameObject.SetActive(specialOffer.Data.SpecialOfferShowTimer);
            // Falls back to the raw price when no formatted price is set.
            _priceLabel.text = itemsBundle.FormattedPrice.IsNullOrEmpty() ? itemsBundle.Price.ToString() : itemsBundle.FormattedPrice;
            _saleItemController.Initialize(specialOffer.Data.StoreBundle);
            _specialOfferImage.sprite = specialOffer.Sprite;

            // Shows each currency the bundle holds: Energy in the rolls row, Premium in the gems
            // row, Keys in the coins row.
            SetupPriceText(_rollsItemText, itemsBundle.GetTotalForItemType(BoardKings.Economy.PurchaseItemType.Energy));
            SetupPriceText(_gemsItemText, itemsBundle.GetTotalForItemType(BoardKings.Economy.PurchaseItemType.Premium));
            SetupPriceText(_coinsItemText, itemsBundle.GetTotalForItemType(BoardKings.Economy.PurchaseItemType.Keys));
            
            gameObject.SetActive(true);
        }

        public void PressedBuy()
        {
            _buyAction.SafeInvoke();
        }

        #region ISaleTimerConsumer implementation
        public void SetSaleTime(TimeSpan timeSpan)
        {
            _specialOfferTimerLabelFixed.text = TICKER_TEXT_SALE;
            _specialOfferTimerLabel.text = GetSaleTime(timeSpan);
        }

        /// <summary>
        /// 5 days gives "5 DAYS". 0 days, 0 hours, 4 minutes and 7 seconds give "04:07". Exactly 1
        /// day, 3 hours, 5 minutes and 9 seconds fold the day into the hours as "27:05:09".
        /// </summary>
        public static string GetSaleTime(TimeSpan timeSpan)
        {
            if (timeSpan.Days > DAYS_FOR_TICKING)
            {
                return string.Format(TICKER_TEXT_FORMAT, timeSpan.Days);
            }

            if (timeSpan.Days == 0)
            {
                if (timeSpan.Hours == 0)
                {
                    if (timeSpan.Minutes == 0)
                    {
                        return string.Format(TICKER_TEXT_NO_MINUTES_FORMAT, timeSpan.Seconds);
                    }
                    return string.Format(TICKER_TEXT_NO_HOURS_FORMAT, timeSpan.Minutes, timeSpan.Seconds);
                }
                return string.Format(TICKER_TEXT_NO_DAYS_FORMAT, timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
            }
            return string.Format(TICKER_TEXT_NO_DAYS_FORMAT, timeSpan.Hours + 24 * timeSpan.Days, timeSpan.Minutes, timeSpan.Seconds);
        }

        /// <summary>
        /// Clears the countdown and swaps the fixed label to the ending text; a later SetSaleTime
        /// call puts the sale text back.
        /// </summary>
        public void SetSaleEnd()
        {
            _specialOfferTimerLabel.text = string.Empty;
            _specialOfferTimerLabelFixed.text = TICKER_ENDING_TEXT;
        }
        #endregion

        private void SetupPriceText(ShopItemText itemText, long amount)
        {
            // A row with an amount of zero or less is hidden but still receives the amount.
            itemText.gameObject.SafeSetActive(amount > 0);
            itemText.SetAmount(amount);
        }
    }
}
