/*
 * Mutable holder that tutorial steps share: board data, two engage-button states, and start and
 * current sequence ids.
 */
using BoardKings.Board.Data;
using BoardKings.EngageButton;

namespace BoardKings.Tutorial
{
	public class TutorialContext
	{
		public TutorialContext()
		{

		}

	    public IEngageButtonState HideEngageButtonState { get; set; }
		public BoardData BoardData { get; set; }
	    public IEngageButtonState DisableButtonState { get; set; }
	    public int StartSequenceId { get; set; }
	    public int CurrentSequenceId { get; set; }
	}
}
