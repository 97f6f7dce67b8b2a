/*
 * Public front for the pricing section's three population paths: mode from affordability, a given
 * mode with rows lit from funds, or a given mode and row lighting together.
 */
using BoardKings.Economy;
using BoardKings.GUI.QuestMenuPanel.ListItems.Data;

namespace BoardKings.GUI.QuestMenuPanel.ListItems.PartialViews
{
    public class RegularUpgradeListItemPricingSection : BasePricingSection
    {
        public void Populate(BKResource resourceCost, BKResource availableFunds)
        {
            InternalPopulate(resourceCost, availableFunds);
        }
        
        public void Populate(BaseUpgradeQuestListItemData.Mode displayMode, BKResource resourceCost, BKResource availableFunds)
        {
            InternalPopulate(displayMode, resourceCost, availableFunds);
        }
        
        public void Populate(BaseUpgradeQuestListItemData.Mode displayMode, BKResource resourceCost, bool cashRowLit, bool carrotRowLit, bool gemsRowLit)
        {
            // Carrot and gem lighting are passed straight through to the base class.
            InternalPopulate(displayMode, resourceCost, carrotRowLit, gemsRowLit);
        }
    }
}
