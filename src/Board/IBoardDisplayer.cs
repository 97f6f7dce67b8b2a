/*
 * Board view contract extending IDisplayer: navigation mesh, background effect, layout boxes and
 * border points.
 */
using BoardKings.Building;
using BoardKings.Effects;
using BoardKings.Game.DisplayManager;
using RSG;
using UnityEngine;
using BoardKings.Layouts.Definitions;
using BoardKings.Path.Data;

namespace BoardKings.Board
{
    public interface IBoardDisplayer : IDisplayer
    {
        Mesh CurrentNavigationMesh { get; }
        
        BGEffectDriver BGEffect { get; }

        /// <summary>
        /// A layout box is initialized by name and then opened; the open call's promise signals
        /// when it is done. The tutorial variant pairs the same way.
        /// </summary>
        void InitializeLayoutBox(string layoutName);
        void InitializeTutorialLayoutBox();
        IPromise OpenLayoutBox();
        IPromise OpenTutorialBox();
        Vector3 GetBoardBorder(Vector3 direction);
    }
}
