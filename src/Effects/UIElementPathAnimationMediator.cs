namespace BoardKings.Effects
{
	using RSG;
	using System;
	using Utils.StrangeIOC;

	//Mediator for UI Elements that should animate along a defined path to target destination
	public class UIElementPathAnimationMediator: BaseMediator<UIElementPathAnimationView>, IUIElementAnimator 
	{
		

		[Inject]
		public IUIElementAnimationService UIElementAnimationService {get; private set;}

		public override void OnRegister() {
			// Registers this mediator so service calls reach this view.
			UIElementAnimationService.Initialize(this);
			
			base.OnRegister();
		}

		public IPromise AnimateUIElement(UIElementPathAnimationData animationData, Action<int> onSectionDone) {
			return MediatedView.AnimateUIElement(animationData, onSectionDone);
		}
	}
}
