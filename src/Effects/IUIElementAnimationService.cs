/*
 * Animates UI elements through the animator supplied at Initialize, reporting each finished
 * section index.
 */
using RSG;
using System;

namespace BoardKings.Effects
{

    public interface IUIElementAnimationService
    {
        void Initialize(IUIElementAnimator uiAnimator);
        IPromise AnimateUIElement(UIElementPathAnimationData animationData, Action<int> onSectionDone);
    }
}
