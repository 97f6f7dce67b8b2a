/*
 * Admin panel view that turns the switch-theme button into SwitchThemeSignal. When the set handler
 * runs, it sends the avatar id typed into its input field through NextAvatarIdSet.
 */
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

namespace BoardKings.GUI.AdminPanel
{
    public class ThemeAdminPanelView : View
    {
        [SerializeField]
        private InputField _avatarIdInput;

        public readonly Signal SwitchThemeSignal = new Signal();
        public readonly Signal<int?> NextAvatarIdSet = new Signal<int?>();

        /// <summary>
        /// Parses the field's text on each read. "42" yields 42, while empty or non-numeric text,
        /// or no assigned field, yields null.
        /// </summary>
        public int? NextAvatarId
        {
            get
            {
                if (_avatarIdInput == null)
                {
                    return null;
                }
                
                int result;
                if (int.TryParse(_avatarIdInput.text, out result))
                {
                    return result;
                }

                return null;
            }
        }

        public void SwitchThemeClicked()
        {
            SwitchThemeSignal.Dispatch();
        }

        public void SetNextAvatarId()
        {
            NextAvatarIdSet.Dispatch(NextAvatarId);
        }
    }
}
