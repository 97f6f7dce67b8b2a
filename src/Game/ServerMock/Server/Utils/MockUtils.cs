/*
 * Picks board themes the player does not own yet: the first three ids from 0–4 that are not in
 * AvailableBoardSkins, in ascending order. The choice is not random.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;
namespace BoardKings.Game.ServerMock.Server.Utils
{
    public static class MockUtils
    {
        private const int MAX_THEMES_TO_SELECT = 3;
        public static readonly byte[] ThemeOptions = {0, 1, 2, 3, 4};

        public static List<byte> GetRandomThemes(MockServerPlayerData playerData)
        {
            // Example: owning skin 0 leaves [1,2,3,4], and Take(3) returns [1,2,3]. Owning all
            // five returns an empty list.
            List<byte> validOptions = new List<byte>(ThemeOptions.Where((themeId) => { return !playerData.PlayerMetaData.AvailableBoardSkins.Contains(themeId);}));
            return validOptions.Take(MAX_THEMES_TO_SELECT).ToList();
        }
    }
}
