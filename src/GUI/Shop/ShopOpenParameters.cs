/*
 * Carries how the shop should open: what triggered it, which section to snap to, whether the snap
 * is immediate and after what delay, and whether the focus overlay is shown. The short constructor
 * snaps immediately, with no overlay and zero delay. The long one chains to it and then overrides
 * those three values.
 */
using BoardKings.GUI.Shop.Communication.Signals;

namespace BoardKings.GUI.Shop
{
    public class ShopOpenParameters
    {
        public ShopOpenParameters(PurchaseTriggerType purchaseTriggerType, ShopSectionType sectionItemType = ShopSectionType.Beggining)
        {
            PurchaseTriggerType = purchaseTriggerType;
            SectionItemType = sectionItemType;
            // Immediate snapping is the default; the long constructor may replace it.
            SnapImmediately = true;
        }

        public ShopOpenParameters(PurchaseTriggerType purchaseTriggerType, ShopSectionType sectionItemType, bool snapImmediately, bool showFocusOnElementOverlay, float delayBeforeSnap) : this(purchaseTriggerType, sectionItemType)
        {
            SnapImmediately = snapImmediately;
            ShowFocusOnElementOverlay = showFocusOnElementOverlay;
            DelayBeforeSnap = delayBeforeSnap;
        }

        public PurchaseTriggerType PurchaseTriggerType { get; set; }
        public ShopSectionType SectionItemType { get; set; }
        public bool SnapImmediately { get; set; }
        public bool ShowFocusOnElementOverlay { get; set; }
        public float DelayBeforeSnap { get; set; }
    }
}
