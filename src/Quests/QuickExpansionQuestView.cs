/*
 * Quick expansion quest view whose bubble-open action goes straight to the buy click. The icon,
 * colour, text, funds and animation hooks are all overridden with empty bodies.
 */
using BoardKings.Building.Signals;
using MideRel.Extensions;
using MideRel.Utils;
using BoardKings.Building;
using BoardKings.Analytics;
using BoardKings.Economy;
using BoardKings.Landmarks.Data;

namespace BoardKings.Quests
{
    public class QuickExpansionQuestView : BaseBuildingQuestView
	{
		/// <summary>
		/// No bubble is opened; the buy click runs immediately.
		/// </summary>
		public override void OpenBubble()
		{
			QuestBuyClick();
		}
		
		protected override void ApplyQuestIcon()
		{
			
		}
		
		protected override void ApplyColors(bool isEnabled)
		{
			
		}
		
		/// <summary>
		/// Ignores funds updates, so nothing the mediator passes in changes the view.
		/// </summary>
		public override void UpdateAvailableFunds(BKResource availableFunds, int currentScore = 0)
		{
			
		}
		
		protected override void ApplyQuestText()
		{
			
		}
		protected override void ApplyDefaultAnimatorState()
		{
			
		}
		protected override void UpdateAnimationHoveringState()
		{
			
		}
		protected override void UpdateAnimationBigQuestState()
		{
			
		}
		protected override void TriggerOpenAnimation()
		{
			
		}
	}
}
