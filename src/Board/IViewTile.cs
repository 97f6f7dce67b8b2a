/*
 * Exposes a tile's world position and its forward, left and right directions.
 */
using UnityEngine;

namespace BoardKings.Board
{
    public interface IViewTile
    {
        Vector3 Position { get; }
        Vector3 Forward { get; }
        Vector3 Left { get; }
        Vector3 Right { get; }
    }
}
