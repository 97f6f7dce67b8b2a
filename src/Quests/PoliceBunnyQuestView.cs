/*
 * A police refresh bubble that shows the offer price on its buy button. After the bubble has been
 * opened once, each close sets the IsSmallerSize animator bool, and each open clears it.
 */
using BoardKings.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Quests
{
	public class PoliceBunnyQuestView : BaseBunnyQuestView
	{
		protected static readonly int IsSmallerSizeAnimatorParam = Animator.StringToHash("IsSmallerSize");
		private bool _openedFirstTime;

		public override void Setup(Building.BuildingUpgradeData upgradeData, Transform bunnyTransform, int playerLevel)
		{
			base.Setup(upgradeData, bunnyTransform, playerLevel);
			InternalSetup(bunnyTransform);
		}
		
		public void UpdatePoliceRefreshOfferPrice(int offerPrice)
		{
			_buyButtonText.text = StringFormattingUtils.GetCommaCurrency(offerPrice);
		}

		public override void CloseBubble()
		{
			base.CloseBubble();
			
			// Closes before the first open leave the bubble at full size.
			if (_openedFirstTime)
			{
				_questAnimator.SetBool(IsSmallerSizeAnimatorParam, true);
			}
		}

		public override void OpenBubble()
		{
			base.OpenBubble();
			_openedFirstTime = true;
			_questAnimator.SetBool(IsSmallerSizeAnimatorParam, false);
		}
	}
}
