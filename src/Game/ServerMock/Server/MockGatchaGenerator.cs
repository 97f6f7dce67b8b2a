/*
 * Creates random mock gacha boxes through one shared System.Random. Each box gets a uniformly
 * chosen box type and a fresh GUID buy token. Only Theme boxes keep the given theme id as their
 * skin variation. Paid boxes always cost 10 gems and free ones cost default(BKResource). Further
 * helpers pick avatar ids and reprice or zero whole grids of boxes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Economy;
using BoardKings.Gatcha;
using UnityEngine;

namespace BoardKings.Game.ServerMock.Server
{
	public static class MockGatchaGenerator
	{
		private const int THEME_COUNT = 4;
		private const byte AVATARS_PER_THEME = 10;
		private const byte DICE_PER_THEME = 2;

		private static byte[] _themeOptions = new byte[] {(byte)BoardKings.ThemeType.Island, (byte) BoardKings.ThemeType.Forest, (byte) BoardKings.ThemeType.Desert, (byte) BoardKings.ThemeType.Snow};
		/// <summary>
		/// Every GatchaBoxType value is equally likely to be picked.
		/// </summary>
		private static GatchaBoxType[] _gatchaOptions = Enum.GetValues(typeof(GatchaBoxType)).Cast<GatchaBoxType>().ToArray();
		private static System.Random _randomizer = new System.Random();
		private const int SLOTS_PER_COLUMN = 3;

		public static GatchaData GenerateGatcha(bool isFree, int themeId)
		{
			GatchaData newGatcha = new GatchaData();
			int randomGatchaTypeIndex = _randomizer.Next(0, _gatchaOptions.Length);
			newGatcha.BoxType = _gatchaOptions[randomGatchaTypeIndex];
			newGatcha.BuyToken = Guid.NewGuid().ToString();

			if (newGatcha.BoxType == GatchaBoxType.Theme)
			{
				// Non-Theme boxes always get skin variation 0.
				newGatcha.SkinVariation = themeId;
			}
			else
			{
				newGatcha.SkinVariation = 0;
			}

			newGatcha.Price = isFree? default(BKResource) : GetRandomGatchaPrice();

			return newGatcha;
		}

		public static byte GetRandomAvatarId(int skinVariation)
		{
			int randomAvatarIndex = _randomizer.Next(0, AVATARS_PER_THEME);
			// Each variation has a block of 12 ids, of which only the first 10 are drawn. For
			// example, variation 2 with index 3 gives 27.
			byte avatarId = (byte) (skinVariation*12 + randomAvatarIndex);

			return avatarId;
		}

		public static void RandomizePrices(List<List<GatchaData>> gatchas)
		{
			foreach (var gachaRow in gatchas)
			{
				foreach (var gatcha in gachaRow)
				{
					// Despite the name, every box gets the same 10-gem price.
					gatcha.Price = GetRandomGatchaPrice();
				}
			}
		}

		public static void MakePricesZero(List<List<GatchaData>> gatchas)
		{
			foreach (var gachaRow in gatchas)
			{
				foreach (var gatcha in gachaRow)
				{
					gatcha.Price = BKResource.Zero;
				}
			}
		}

		private static BKResource GetRandomGatchaPrice()
		{
			return new BKResource {PremiumCurrency = 10};
		}

		public static List<GatchaData> GenerateGatchas(int width, int height, int depth, bool isFree)
		{
			// Returns a flat list of width × height × depth boxes, so 3×3×2 gives 18. Each box
			// draws its theme from the four options in _themeOptions.
			return Enumerable.Range(0, width * height * depth).Select(index =>
			{
				return GenerateGatcha(isFree, GetRandomThemeId());
			}).ToList();
		}

		private static byte GetRandomThemeId()
		{
			var themeIndex = _randomizer.Next(0, _themeOptions.Length);
			byte themeId = _themeOptions[themeIndex];
			return themeId;
		}
	}
}
