/*
 * Registry of path tiles that is also a tiles displayer; Initialize takes the in-game visual tiles
 * controller, then tiles register, hide, show behind a promise, and take party colours.
 */
using BoardKings.Layouts.InGame;
using BoardKings.Game.DisplayManager;
using RSG;
using System.Collections.Generic;
using UnityEngine;

namespace BoardKings.Board
{
    public interface IPathTileController : ITilesDisplayer
    {
        void Initialize(InGameTilesController visualTilesController);

        void Reset();

        void RegisterTile(IPathTile tile);

        void HideAllTiles();
        IPromise ShowAllTiles();

        void SetPartyColors(List<Color> colors);

        void TogglePartyMode(bool on);
    }
}
