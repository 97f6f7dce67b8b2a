/*
 * Holds the rolls bundle an out-of-rolls popup offers; it is set once in the constructor and
 * read-only after that.
 */
using BoardKings.GUI.Popup;
using BoardKings.Shop;
using JetBrains.Annotations;
using strange.extensions.signal.impl;

namespace BoardKings.GUI.Popup
{
    [UsedImplicitly]
    public class OutOfRollsPopupContext : ClosePopupContext
    {
        public OutOfRollsPopupContext(ItemsBundle rollsBundle)
        {
            RollsBundle = rollsBundle;
        }

        public ItemsBundle RollsBundle { get; private set; }
    }
}
