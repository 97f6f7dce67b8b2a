/*
 * Old and new capacity plus current amount, held as long values.
 */
namespace BoardKings.GUI.LevelUp {
  public struct CapacityIndicatorParameters {
    public long NewCapacity;
    public long OldCapacity;
    public long CurrentAmount;
  }
}
