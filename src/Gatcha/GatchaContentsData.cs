/*
 * Bundles what one box purchase produced for the opening presentation: the box data, item type,
 * amount, avatar, unlocked dice and new position value. The constructor sets every field; the
 * avatar properties read through to Avatar and cast its stored type and size to the enums.
 */
using BoardKings.Economy;
using BoardKings.Player;

namespace BoardKings.Gatcha
{
    public class GatchaContentsData
    {
        /// <summary>
        /// unlockedDice is an int here, so a byte value from the purchase response widens into it
        /// without loss.
        /// </summary>
        public GatchaContentsData(BaseGatchaData gatchaData, PurchaseItemType itemType, AvatarData avatar, int? unlockedDice, byte? newCopPosition, long amount)
        {
            GatchaData = gatchaData;
            ItemType = itemType;
            Avatar = avatar;
            UnlockedDice = unlockedDice;
            NewCopPosition = newCopPosition;
            Amount = amount;
        }

        public long Amount { get; private set; }

        public PurchaseItemType ItemType { get; private set; }

        public AvatarData Avatar { get; private set; }

        public int? UnlockedDice { get; set; }

        public byte? NewCopPosition { get; set; }

        public BaseGatchaData GatchaData { get; set; }

        /// <summary>
        /// These three properties dereference Avatar, so reading them when Avatar is null throws
        /// NullReferenceException.
        /// </summary>
        public AvatarType AvatarType
        {
            get
            {
                return (AvatarType)Avatar.AvatarType;
            }
        }
        public AvatarSizeType AvatarSize
        {
            get
            {
                return (AvatarSizeType)Avatar.AvatarSize;
            }
        }
        public int AvatarId
        {
            get
            {
                return Avatar.AvatarId;
            }
        }
    }
}
