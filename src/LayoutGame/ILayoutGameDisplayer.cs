/*
 * Scene displayer for the layout game. Initialize takes game data, the exported asset, a UI
 * displayer and an ownBoard flag, and returns MiniGameDataValues, the type
 * ILayoutGameUIDispalyer.Init takes. StartGameOperation returns a promise.
 */
using BoardKings.Game.DisplayManager;
using MiniGames;
using strange.extensions.signal.impl;
using UnityEngine;
using RSG;

namespace BoardKings.LayoutGame
{
    public interface ILayoutGameDisplayer : IDisplayer
    {
        Signal<Transform> OnGameFinishedReward { get; }
        Signal<Transform> OnPrepareForReward { get; }
        MiniGameDataValues Initialize(LayoutGameData data, MiniGameExportData layoutGameAsset, ILayoutGameUIDispalyer ui, bool ownBoard);
        void SetUpNotAvailableState(MiniGameExportData layoutGameAsset);
        IPromise StartGameOperation();
        void Dispose();
    }
}
