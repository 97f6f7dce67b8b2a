/*
 * Supplies the injected LayoutGameBubble view to the base quest mediator by returning it from the
 * MediatedBaseQuestView override.
 */
using BoardKings.Quests;
using strange.extensions.mediation.impl;

namespace BoardKings.LayoutGame
{
	public class LayoutGameBubbleMediator : BaseQuestViewMediator
	{
		[Inject]
		public LayoutGameBubble MediatedView { get; private set; }
		
		protected override BaseQuestView MediatedBaseQuestView
		{
			get
			{
				return this.MediatedView;
			}
		}
	}
}
