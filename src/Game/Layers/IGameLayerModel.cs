/*
 * Maps each GameLayerType to a Y value and offsets a position onto that layer.
 */
using UnityEngine;

namespace BoardKings.Game.Layers {
  public interface IGameLayerModel {
    float GetGameLayerY(GameLayerType gameLayerType);
    Vector3 OffsetPositionToLayer(Vector3 position, GameLayerType gameLayerType);
  }
}
