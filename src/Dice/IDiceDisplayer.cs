/*
 * Displays dice: re-anchor them to a new position, arrange them per layout, or hide all.
 */
using BoardKings.Game.DisplayManager;
using UnityEngine;

namespace BoardKings.Dice
{
    public interface IDiceDisplayer: IDisplayer
    {
        void ReanchorDice(Vector3 newAnchor);
        void SetDiceByLayout(SO_LayoutConnections layout);
        void HideAllDice();
    }
}
