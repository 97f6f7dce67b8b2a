/*
 * A signal carrying a start-or-stop flag and a recording timeout in seconds.
 */
using strange.extensions.signal.impl;

namespace BoardKings.EffectCamera
{
    public class ShadowRecordSignal : Signal<bool, float>
    {
    }
}
