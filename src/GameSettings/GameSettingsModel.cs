/*
 * Keeps the sound settings as one object saved under one key, and the visitor notifications flag
 * as a separate saved integer. The settings object is loaded lazily, on the first read of
 * ActiveSettings or by LoadAndApply. Every load or save then pushes the volumes and mute flags to
 * the music and effects channels. ServerVisitorNotificationsEnabled is held only in memory and is
 * never saved.
 */
using BoardKings.Audio.Music;
using BoardKings.Audio.SFX;
using MideRel.SaveManger;
using strange.extensions.injector.api;

namespace BoardKings.GameSettings
{
    /// <summary>
    /// Keeps the device settings in the saved preferences and applies the volumes to the audio channels, when audio is bound.
    /// </summary>
    public class GameSettingsModel : IGameSettingsModel
    {
        private const string SETTINGS_KEY = "game_settings";
        private const string VISITOR_NOTIFICATIONS_KEY = "visitor_notifications_enabled";

        [Inject]
        public IInjectionBinder InjectionBinder { get; private set; }

        private GameSettingsData _activeSettings;

        public bool ServerVisitorNotificationsEnabled { get; set; }

        /// <summary>
        /// The flag is read as an integer with default 1, so with nothing saved notifications count
        /// as on; any nonzero value reads as true.
        /// </summary>
        public bool VisitorNotificationsEnabled
        {
            get { return LanviTor.Load(VISITOR_NOTIFICATIONS_KEY, 1) != 0; }
            set { LanviTor.SaveInt(VISITOR_NOTIFICATIONS_KEY, value ? 1 : 0, true); }
        }

        public GameSettingsData ActiveSettings
        {
            get
            {
                if (_activeSettings == null)
                {
                    LoadAndApply();
                }
                return _activeSettings;
            }
        }

        public void LoadAndApply()
        {
            // With nothing saved this falls back to the defaults: both volumes 1, nothing muted
            // and general notifications on.
            _activeSettings = LanviTor.Load(SETTINGS_KEY, (GameSettingsData)null) ?? new GameSettingsData();
            Apply();
        }

        public void SaveAndApply(GameSettingsData data)
        {
            // The caller's object itself becomes the active settings, so later edits to it by the
            // caller show through ActiveSettings.
            _activeSettings = data;
            LanviTor.SaveObject(SETTINGS_KEY, data, true);
            Apply();
        }

        private void Apply()
        {
            // Without an injected binder the settings are still kept and saved, but no channel is
            // changed.
            if (InjectionBinder == null)
            {
                return;
            }
            // Each channel is set only if its manager is bound, so applying works before audio is
            // set up; muting leaves RelativeVolume at the saved value.
            if (InjectionBinder.GetBinding<IMusicManager>() != null)
            {
                var musicChannel = InjectionBinder.GetInstance<IMusicManager>().Channel;
                musicChannel.RelativeVolume = _activeSettings.MusicVolume;
                musicChannel.IsMuted = _activeSettings.IsMusicMuted;
            }
            if (InjectionBinder.GetBinding<ISFXManager>() != null)
            {
                var sfxChannel = InjectionBinder.GetInstance<ISFXManager>().Channel;
                sfxChannel.RelativeVolume = _activeSettings.SFXVolume;
                sfxChannel.IsMuted = _activeSettings.IsSFXMuted;
            }
        }
    }
}
