/*
 * Holds one theme's idols by rarity, its two dice, its id, name and optional price; equality uses
 * ThemeId, and the extensions flatten the idols and dice into lists.
 */
using System.Collections.Generic;
using System.Linq;
using BoardKings.Economy;

namespace BoardKings.Themes.ContentData
{
    public class ThemeData : IEqualityComparer<ThemeData>
    {
        public Idol[] CommonIdolz { get; set; }
        public Idol[] RareIdolz { get; set; }
        public Idol[] LegendaryIdolz { get; set; }
        public Dice CommonDice { get; set; }
        public Dice RareLegendaryDice { get; set; }

        public int ThemeId { get; set; }
        public string ThemeName { get; set; }
        public BKResource? Price { get; set; }

        /// <summary>
        /// Compares only ThemeId and ignores names and contents; both arguments must be non-null.
        /// </summary>
        public bool Equals(ThemeData x, ThemeData y)
        {
            return x.ThemeId == y.ThemeId;
        }

        public int GetHashCode(ThemeData obj)
        {
            return base.GetHashCode();
        }
    }

    public static class ThemeDataExtensions
    {
        /// <summary>
        /// Concatenates common, then rare, then legendary idols: 3, 2 and 1 entries give a list of
        /// 6 in that order; a null array makes Concat throw.
        /// </summary>
        public static List<Idol> GetAllIdols(this ThemeData themeData)
        {
            return themeData.CommonIdolz.Concat(themeData.RareIdolz).Concat(themeData.LegendaryIdolz).ToList();
        }

        /// <summary>
        /// Always returns two entries with the common dice first; a null dice stays a null entry.
        /// </summary>
        public static List<Dice> GetAllDice(this ThemeData themeData)
        {
            return new List<Dice>
            {
                themeData.CommonDice,
                themeData.RareLegendaryDice
            };
        }
    }
}
