/*
 * One selectable inventory item: it initializes, takes an availability state, selects or
 * unselects, and raises SelectionChanged with itself and a bool.
 */
using strange.extensions.signal.impl;

namespace BoardKings.GUI.InventoryPanel
{
    public interface IInventoryElement
    {
        event System.Action<IInventoryElement, bool> SelectionChanged;

        bool IsSelected { get; }
        bool IsAvailable { get; }

        void Initialize();
        void ApplyAvailabilityState(bool isAvailable);

        void Select();
        void Unselect();
    }
}
