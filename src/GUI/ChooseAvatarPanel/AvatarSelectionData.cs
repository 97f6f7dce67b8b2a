/*
 * Serializable pairing of an avatar id with the sprite shown for it in the chooser.
 */
using UnityEngine;

namespace BoardKings.GUI.ChooseAvatarPanel {
    [System.Serializable]
    public class AvatarSelectionData {
        public int AvatarId;
        public Sprite Image;
    }
}
