/*
 * Animates a UI element along a path, calling back with each finished section's index.
 */
using RSG;
using System;

namespace BoardKings.Effects
{
    public interface IUIElementAnimator
    {
        IPromise AnimateUIElement(UIElementPathAnimationData animationData, Action<int> onSectionDone);
    }
}
