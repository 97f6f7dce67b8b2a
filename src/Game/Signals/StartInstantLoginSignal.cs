/*
 * Carries a bool: CheckStartTutorialCommand sends true after skipping the tutorial and false
 * before starting it.
 */
using BoardKings.Building;
using BoardKings.Game.Communication;
using BoardKings.Game.StartupSequence.Commands;
using MideRel.Extensions;
using strange.extensions.signal.impl;

namespace BoardKings.Game.Signals
{
    public class StartInstantLoginSignal : Signal<bool>
    {
    }
}
