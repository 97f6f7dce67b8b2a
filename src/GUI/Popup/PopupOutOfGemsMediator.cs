/*
 * Mediates the out-of-gems popup and reports how it was closed. The close button, the background
 * and back each report Closed before closing. The store button reports OpenShop, opens the shop
 * and then closes the popup. Every button is wired with SetOnClick and closes the view itself, so
 * each path sends its report. The shop opens on Bundles when bundle packages exist, else on Gems.
 * The trigger comes from a PurchaseTriggerType context or defaults to OutOfGems.
 */
using BoardKings.GUI.Shop;
using BoardKings.GUI.Shop.Communication.Signals;
using BoardKings.Shop;

namespace BoardKings.GUI.Popup
{
	public class PopupOutOfGemsMediator : BaseReportingPopupMediator
	{
        private const string CLOSE_BUTTON_NAME = "closeButton";
        private const string STORE_BUTTON_NAME = "goToStoreButton";
        private const string BACKGROUND_NAME   = "background";
        
        [Inject] public PopupOutOfGemsView MediatedPopupView { get; set; }
        [Inject] public OpenShopSignal OpenShopSignal { get; set; }
        [Inject] public IShopModel ShopModel { get; set; }

        protected override PopupType PopupType => PopupType.OutOfGems;
        protected override PopupView MediatedBasePopupView => MediatedPopupView;

        protected override void OnInitialize()
        {
            PopupConfig popupConfig = new PopupConfig();
            popupConfig.SetOnClick(CLOSE_BUTTON_NAME, OnCloseClicked);
            popupConfig.SetOnClick(STORE_BUTTON_NAME, OnStoreClicked);
            popupConfig.SetOnClick(BACKGROUND_NAME, OnCloseClicked);
            popupConfig.ApplyToPopup(MediatedPopupView);
        }

        protected override void OnBackClicked()
        {
            ReportClosed(PopupActionType.Closed);
            // Reports first, then lets the base class handle the back press.
            base.OnBackClicked();
        }
        
        private void OnCloseClicked()
        {
            ReportClosed(PopupActionType.Closed);
            MediatedBasePopupView.Close();
        }

        private void OnStoreClicked()
        {
            // The report is sent before the shop signal and the close.
            ReportClosed(PopupActionType.OpenShop);
            
            PurchaseTriggerType shopOpenType = GetShopOpenType(MediatedBasePopupView.Context);
            ShopSectionType sectionToOpen = ShopModel.HasBundleTypePackages ? ShopSectionType.Bundles : ShopSectionType.Gems;
            
            OpenShopSignal.Dispatch(new ShopOpenParameters(shopOpenType, sectionToOpen));
            // Closed after the dispatch, so the shop request goes out while this popup is still
            // open.
            MediatedBasePopupView.Close();
        }
        
        private PurchaseTriggerType GetShopOpenType(object context)
        {
            if (context != null && context is PurchaseTriggerType)
            {
                return (PurchaseTriggerType)context;
            }
            // Null or any non-PurchaseTriggerType context falls back to OutOfGems.
            return PurchaseTriggerType.OutOfGems;
        }
    }
}
