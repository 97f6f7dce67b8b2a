/*
 * Server response holding an optional new cop position and a landing quest.
 */
using BoardKings.Game.Communication;

namespace BoardKings.Quests {
	public class LandingQuestPurchaseResponse : BaseServerPlayerResourceResponse
	{
		public byte? NewCopPosition { get; set; }
		public LandingQuest LandingQuest { get; set; }
	}
}
