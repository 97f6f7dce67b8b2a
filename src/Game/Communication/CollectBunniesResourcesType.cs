/*
 * Marks collected bunny resources as regular or party resources.
 */
namespace BoardKings.Game.Communication {
  public enum CollectBunniesResourcesType {
    Regular,
    PartyResources,
  }
}
