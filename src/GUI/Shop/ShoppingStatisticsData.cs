/*
 * Holds a shopping session's count of purchased items, together with the resources granted and the
 * resources spent.
 */
using BoardKings.Economy;
using BoardKings.LoginSettings;
using BoardKings.Player;
using BoardKings.Tournament;
using BoardKings.Tournament.Communication;

namespace BoardKings.GUI.Shop
{
    public class ShoppingStatisticsData
    {
        public int ItemsPurchased { get; set; }
        public BKResource GrantedResources { get; set; }
        public BKResource ResourcesSpent { get; set; }
    }
}
