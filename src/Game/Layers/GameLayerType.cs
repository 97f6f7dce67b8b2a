/*
 * Layers a position can be offset to; None is the zero default.
 */
namespace BoardKings.Game.Layers {
  public enum GameLayerType {
	None,
	TopPlane,
	TopBoard,
	TopTile,
  }
}
