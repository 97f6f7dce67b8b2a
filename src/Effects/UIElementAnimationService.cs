/*
 * Passes path animation requests straight to the animator registered through Initialize.
 * Initialize must run first, because AnimateUIElement calls the stored animator directly.
 */
namespace BoardKings.Effects
{
	using RSG;
	using System;

	public class UIElementAnimationService: IUIElementAnimationService
	{
		private IUIElementAnimator _uiAnimator;
		
		public void Initialize(IUIElementAnimator uiAnimator) {
			_uiAnimator = uiAnimator;
		}
		public IPromise AnimateUIElement(UIElementPathAnimationData animationData, Action<int> onSectionDone) {
			return _uiAnimator.AnimateUIElement(animationData, onSectionDone);
		}
	}
	
}
