using BoardKings.Utils;
using UnityEngine;

namespace BoardKings.GUI.QuestMenuPanel
{
    /// <summary>
    /// Quest Item Buttons don't hold the handle to the event, instead it's being bubbled up the chain up to the Quest Menu Item which in turn holds a clickedSignal
    /// reference.
    ///
    /// To find out which quest item in total is being referred to, all we have to (and can) do is to request the QuestMenuItem's holding the Corresponding button.
    /// </summary>
    public class BaseQuestMenuButton : MonoBehaviour
    {
        #region Event Handling

        /// <summary>
        /// Overridden by concrete buttons to fill their labels from the item payload; the base does
        /// nothing, so a button that skips the override shows its prefab defaults.
        /// </summary>
        public virtual void Initialize(BaseQuestMenuItem.QuestItemPayload payload)
        {
        }

        #endregion

        public virtual void Initialize(MissionPanel.MissionData payload)
        {
        }

        /// <summary>
        /// Called through the owning item's ActionAccepted once the press is confirmed, so
        /// subclasses can play feedback there rather than on the raw click.
        /// </summary>
        public virtual void PressAccepted()
        {
        }
    }
}
