using System.Collections.Generic;
using System.Linq;
using BoardKings.Economy;
using BoardKings.Player;
using BoardKings.Shop;
using MideRel;
using UnityEngine;

namespace BoardKings.Game.ServerMock.Server
{
    /// <summary>
    /// All state is static, so every caller in the process shares one roster and one setup flag.
    /// </summary>
    public class FakeFacebook
    {
        /// <summary>
        /// The roster has 21 entries, and each uses the same string for FacebookId and
        /// PublicPlayerId. Only the first three set IsOnline and Rounds. Entries 1, 3, 4 and 5 set
        /// IsBonusReward to true, entry 2 sets it to false, and the rest leave it unset. The ids
        /// are all different, so removing by id can drop at most one entry.
        /// </summary>
        private static List<BasePlayer> _friends = new List<BasePlayer>
        {
            new BasePlayer
            {
                FacebookId = "937e0cf54b4b51a87f94cd060b1b51ca",
                PublicPlayerId = "937e0cf54b4b51a87f94cd060b1b51ca",
                Name = "Mock Friend 1",
                Score = 3000,
                IsOnline = true,
                IsBonusReward = true,
                Rounds = 3,
            },
            new BasePlayer
            {
                FacebookId = "3a81d40181e53c0b7d89e896c16ed2f5",
                PublicPlayerId = "3a81d40181e53c0b7d89e896c16ed2f5",
                Name = "Mock Friend 2",
                Score = 300,
                IsOnline = true,
                IsBonusReward = false,
                Rounds = 1,
            },
            new BasePlayer
            {
                FacebookId = "8af107d70b861d1ab345ff2c9fcaa2c9",
                PublicPlayerId = "8af107d70b861d1ab345ff2c9fcaa2c9",
                Name = "Mock Friend 3",
                Score = 30,
                IsOnline = true,
                IsBonusReward = true,
                Rounds = 2,
            },
            new BasePlayer
            {
                FacebookId = "7468914f6fa49f9296ac6e2ab13c819c",
                PublicPlayerId = "7468914f6fa49f9296ac6e2ab13c819c",
                Name = "Mock Friend 4",
                IsBonusReward = true,
                Score = 3
            },
            new BasePlayer
            {
                FacebookId = "c7832563404a4292f7100ed14a5d91e4",
                PublicPlayerId = "c7832563404a4292f7100ed14a5d91e4",
                Name = "Mock Friend 5",
                IsBonusReward = true,
                Score = 123
            },
            new BasePlayer
            {
                FacebookId = "205dcb9bbfb64e2495184c7dc415ac12",
                PublicPlayerId = "205dcb9bbfb64e2495184c7dc415ac12",
                Name = "Mock Friend 6",
                Score = 1234,
            },
            new BasePlayer
            {
                FacebookId = "f333c6c6bb34e29fce49ee5f56355cf5",
                PublicPlayerId = "f333c6c6bb34e29fce49ee5f56355cf5",
                Name = "Mock Friend 7",
                Score = 12345,
            },
            new BasePlayer
            {
                FacebookId = "4e197bd8caa90b8cd9ee9f8db7b38f6f",
                PublicPlayerId = "4e197bd8caa90b8cd9ee9f8db7b38f6f",
                Name = "Mock Friend 8",
                Score = 31111,
            },
            new BasePlayer
            {
                FacebookId = "639c7334453e361033afd8d7146f157a",
                PublicPlayerId = "639c7334453e361033afd8d7146f157a",
                Name = "Mock Friend 9",
                Score = 30222,
            },
            new BasePlayer
            {
                FacebookId = "5e7e749d927ca1e9f879cb46c6ba9c38",
                PublicPlayerId = "5e7e749d927ca1e9f879cb46c6ba9c38",
                Name = "Mock Friend 10",
                Score = 30333,
            },
            new BasePlayer
            {
                FacebookId = "8f5bbf174351568d365b6a666d8f254b",
                PublicPlayerId = "8f5bbf174351568d365b6a666d8f254b",
                Name = "Mock Friend 11",
                Score = 30444,
            },
            new BasePlayer
            {
                FacebookId = "f5a890be67be79c6616ac0d35e59c444",
                PublicPlayerId = "f5a890be67be79c6616ac0d35e59c444",
                Name = "Mock Friend 12",
                Score = 30555,
            },
            new BasePlayer
            {
                FacebookId = "784a77208fcef88c67d993e42301a784",
                PublicPlayerId = "784a77208fcef88c67d993e42301a784",
                Name = "Mock Friend 13",
                Score = 302,
            },
            new BasePlayer
            {
                FacebookId = "8ece0385ec40d6ca2684a5fdea372e7c",
                PublicPlayerId = "8ece0385ec40d6ca2684a5fdea372e7c",
                Name = "Mock Friend 14",
                Score = 0,
            },
            new BasePlayer
            {
                FacebookId = "1ec3d3a71fe8bab14d07d27c390f5d26",
                PublicPlayerId = "1ec3d3a71fe8bab14d07d27c390f5d26",
                Name = "Mock Friend 15",
                Score = 301,
            },
            new BasePlayer
            {
                FacebookId = "b94cd83278695c4de3c436a33de12112",
                PublicPlayerId = "b94cd83278695c4de3c436a33de12112",
                Name = "Mock Friend 16",
                Score = 3050,
            },
            new BasePlayer
            {
                FacebookId = "84bfaf3845dd30e5bfa1f38bbb1c1a89",
                PublicPlayerId = "84bfaf3845dd30e5bfa1f38bbb1c1a89",
                Name = "Mock Friend 17",
                Score = 80,
            },
            new BasePlayer
            {
                FacebookId = "cb0a055cdea455acfdc385e2448f4a8b",
                PublicPlayerId = "cb0a055cdea455acfdc385e2448f4a8b",
                Name = "Mock Friend 18",
                Score = 45,
            },
            new BasePlayer
            {
                FacebookId = "dd89d407280b391181340739ee8a9788",
                PublicPlayerId = "dd89d407280b391181340739ee8a9788",
                Name = "Mock Friend 19",
                Score = 28,
            },
            new BasePlayer
            {
                FacebookId = "04d3ae17f02094cbc9e192de0294ebb3",
                PublicPlayerId = "04d3ae17f02094cbc9e192de0294ebb3",
                Name = "Mock Friend 20",
                Score = 11,
            },
            new BasePlayer
            {
                FacebookId = "8eb1a33ab281a2f211ffc4eaaea76757",
                PublicPlayerId = "8eb1a33ab281a2f211ffc4eaaea76757",
                Name = "Mock Friend 21",
                Score = 154,
            },
        };

        /// <summary>
        /// Filters the roster lazily, so the identifier lookup runs only once the list is first
        /// needed rather than at type initialization.
        /// </summary>
        public static List<BasePlayer> Friends
        {
            get
            {
                if (!_wasSetup)
                {
                    // FirstOrDefault returns null when no entry matches; List.Remove(null) then
                    // removes nothing and returns false. The flag is set either way, so the lookup
                    // is not retried on later reads.
                    var player = _friends.FirstOrDefault(x => x.FacebookId == JellyUniqueIdentifierUtil.GetUniqueIdentifier());
                    _friends.Remove(player);
                    _wasSetup = true;
                }
                   
                // Returns the static list itself, not a copy, so a caller that adds or removes
                // entries changes what every later caller sees.
                return _friends;
            }
        }

        /// <summary>
        /// False until the first read of Friends; nothing in this class resets it.
        /// </summary>
        private static bool _wasSetup;
    }

    /// <summary>
    /// Fluent builder: every setter returns this, so a bundle can be described in one chained
    /// expression ending in Build.
    /// </summary>
    public class ItemsBundleBuilder
    {
        private readonly ItemsBundle _instance;


        /// <summary>
        /// Items starts as an empty list so AddItem can append without a null check. The price, id,
        /// badge and sale fields stay at their defaults until a setter runs.
        /// </summary>
        public ItemsBundleBuilder(string id)
        {
            _instance = new ItemsBundle
            {
                JellyPackageID = id,
                Items = new List<PurchasedItem>()
            };
        }

        /// <summary>
        /// Same as the constructor; it lets a chain start as CreateItemsBundle(id).AddEnergy(...).
        /// </summary>
        public static ItemsBundleBuilder CreateItemsBundle(string id)
        {
            return new ItemsBundleBuilder(id);
        }

        /// <summary>
        /// Appends without merging: adding the same item type twice gives two separate entries in
        /// Items.
        /// </summary>
        public ItemsBundleBuilder AddItem(PurchasedItem item)
        {
            _instance.Items.Add(item);
            return this;
        }

        /// <summary>
        /// hasBonus is stored as IncludesBonus on the new item.
        /// </summary>
        public ItemsBundleBuilder AddItem(PurchaseItemType type, int amount, bool hasBonus)
        {
            var item = new PurchasedItem
            {
                Amount = amount,
                ItemType = type,
                IncludesBonus = hasBonus,
            };
            return AddItem(item);
        }

        /// <summary>
        /// Shortcuts that fix the item type. Leaving out hasBonus gives false.
        /// </summary>
        public ItemsBundleBuilder AddEnergy(int amount, bool hasBonus = false)
        {
            return AddItem(PurchaseItemType.Energy, amount, hasBonus);
        }
        public ItemsBundleBuilder AddKeys(int amount, bool hasBonus = false)
        {
            return AddItem(PurchaseItemType.Keys, amount, hasBonus);
        }
        public ItemsBundleBuilder AddPremium(int amount, bool hasBonus = false)
        {
            return AddItem(PurchaseItemType.Premium, amount, hasBonus);
        }

        /// <summary>
        /// Price and FormattedPrice are independent: setting the numeric price does not update the
        /// display string, and the reverse holds too.
        /// </summary>
        public ItemsBundleBuilder SetPrice(int price)
        {
            _instance.Price = price;
            return this;
        }


        public ItemsBundleBuilder SetFormattedPrice(string price)
        {
            _instance.FormattedPrice = price;
            return this;
        }

        /// <summary>
        /// The pre-sale price and PreSaleVendorPackageID are a separate pair from FormattedPrice
        /// and VendorPackageID. Each is written only by its own setter.
        /// </summary>
        public ItemsBundleBuilder SetPreSaleFormattedPrice(string price)
        {
            _instance.PreSaleFormattedPrice = price;
            return this;
        }

        public ItemsBundleBuilder SetVendorPackageId(string id)
        {
            _instance.VendorPackageID = id;
            return this;
        }

        public ItemsBundleBuilder SetVendorPackagePreSaleId(string id)
        {
            _instance.PreSaleVendorPackageID = id;
            return this;
        }

        public ItemsBundleBuilder SetBadgeType(BoardKings.GUI.Shop.Communication.ServerObjects.ItemBundleBadgeType type)
        {
            _instance.ItemBundleBadge = type;
            return this;
        }

        /// <summary>
        /// The display fields (bonus amount, discount badge, discount percent, IsOnSale) are stored
        /// as given. The builder does not check them against each other or against the prices.
        /// </summary>
        public ItemsBundleBuilder SetSaleAmountBonus(int bonusAmount)
        {
            _instance.DisplayBonusAmount = bonusAmount;
            return this;
        }

        public ItemsBundleBuilder SetDiscountBadgeState(bool isActive)
        {
            _instance.DisplayDiscountBadge = isActive;
            return this;
        }

        public ItemsBundleBuilder SetIsOnSale(bool isOnSale)
        {
            _instance.IsOnSale = isOnSale;
            return this;
        }

        public ItemsBundleBuilder SetDiscountPercentage(int percentage)
        {
            _instance.DisplayDiscountPercent = percentage;
            return this;
        }

        public ItemsBundleBuilder SetAfterPurchaseParty(bool hasAfterParty)
        {
            _instance.PartyModeEnabled = hasAfterParty;
            return this;
        }

        public ItemsBundleBuilder SetBundleImageUrl(string url)
        {
            _instance.ImageUrl = url;
            return this;
        }

        public ItemsBundleBuilder SetStoreSection(StoreSectionType storeSectionType)
        {
            _instance.StoreSectionType = storeSectionType;
            return this;
        }

        /// <summary>
        /// Returns the same instance the builder has been editing. Calling more setters after
        /// Build, or calling Build twice, yields references to one object that all see the changes.
        /// </summary>
        public ItemsBundle Build()
        {
            return _instance;
        }
    }
}
