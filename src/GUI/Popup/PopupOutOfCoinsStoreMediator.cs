/*
 * Mediates the out-of-coins popup. The close button, the background and the store button all close
 * it, and the store button also dispatches OpenShopSignal. The shop opens on the Coins section
 * when the shop model has coin packages, and on Premium otherwise. The purchase trigger comes from
 * the popup context when that is a PurchaseTriggerType, and defaults to OutOfCoins.
 */
using BoardKings.GUI.Shop;
using BoardKings.GUI.Shop.Communication.Signals;
using BoardKings.Shop;

namespace BoardKings.GUI.Popup
{
	public class PopupOutOfCoinsStoreMediator : BasePopupMediator
	{
        private const string CLOSE_BUTTON_NAME = "closeButton";
        private const string STORE_BUTTON_NAME = "goToStoreButton";
        private const string BACKGROUND_NAME   = "background";
        
		[Inject] public PopupOutOfCoinsStoreView MediatedPopupStoreView { get; private set; }
        [Inject] public OpenShopSignal OpenShopSignal { get; private set; }
        [Inject] public IShopModel ShopModel { get; private set; }

		protected override PopupType PopupType => PopupType.OutOfCoinsStore;
		protected override PopupView MediatedBasePopupView => MediatedPopupStoreView;

        protected override void OnInitialize()
        {
            PopupConfig popupConfig = new PopupConfig();
            popupConfig.SetOnClick(STORE_BUTTON_NAME, OnStoreClicked);
            popupConfig.SetClickToClose(STORE_BUTTON_NAME);
            popupConfig.SetClickToClose(CLOSE_BUTTON_NAME);
            popupConfig.SetClickToClose(BACKGROUND_NAME);
            popupConfig.ApplyToPopup(MediatedPopupStoreView);
        }

        private void OnStoreClicked()
        {
            PurchaseTriggerType shopOpenType = GetShopOpenType(MediatedBasePopupView.Context);
            ShopSectionType sectionToOpen = ShopModel.HasCoinsTypePackages ? ShopSectionType.Coins : ShopSectionType.Premium;
            OpenShopSignal.Dispatch(new ShopOpenParameters(shopOpenType, sectionToOpen));
        }
        
        private PurchaseTriggerType GetShopOpenType(object context)
        {
            // The context is an object, so a caller naming the trigger passes the enum boxed; null
            // or any other type falls back to OutOfCoins.
            if (context != null && context is PurchaseTriggerType)
            {
                return (PurchaseTriggerType)context;
            }
            return PurchaseTriggerType.OutOfCoins;
        }
    }
}
