/*
 * A plain record of one purchase: item kind, amount, bonus flag, subtype.
 */
namespace BoardKings.Economy {
  public class PurchasedItem {

        public PurchaseItemType ItemType;
        public long Amount;
        public bool IncludesBonus;
        public byte SubType;
    }
}
