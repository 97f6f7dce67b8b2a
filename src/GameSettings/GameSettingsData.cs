using System;

namespace BoardKings.GameSettings
{
    /// <summary>
    /// Sound and notification settings kept on the device. A muted channel keeps its volume.
    /// </summary>
    [Serializable]
    public class GameSettingsData
    {
        public float MusicVolume = 1f;
        public float SFXVolume = 1f;
        public bool IsMusicMuted;
        public bool IsSFXMuted;
        public bool GeneralNotificationsEnabled = true;
    }
}
