/*
 * ThemeChangedSignal dispatches with no payload; ThemeChangeData, defined beside it, records the
 * old and current skin ids and an Immediate flag, all set by its constructor in parameter order.
 */
using strange.extensions.signal.impl;

namespace BoardKings.Themes.Signals
{
    public class ThemeChangedSignal : Signal
    {
    }

    public class ThemeChangeData
    {
        public int OldSkin;
        public int CurrentSkin;
        public bool Immediate;

        public ThemeChangeData(int oldSkin, int currentSkin, bool immediate)
        {
            OldSkin = oldSkin;
            CurrentSkin = currentSkin;
            Immediate = immediate;
        }
    }
}
