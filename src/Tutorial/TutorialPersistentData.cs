/*
 * Saved tutorial progress for one player id: step, avatar, chosen name, completion flag, pending
 * login rewards, name rules and avatar choices.
 */
using System.Collections.Generic;
using BoardKings.Economy;

namespace BoardKings.Tutorial
{
	public class TutorialPersistentData
	{
		public TutorialPersistentData ()
		{
		}

		public string PlayerId { get; set; }
		public int CurrentStepNumber { get; set; }
        public int? SelectedAvatar { get; set; }
		public string ChosenPlayerName { get; set; }
		public bool IsTutorialFinished { get; set; }
		public BKResource? LoginRewards { get; set; }
		public string ForbiddenWords { get; set; }
		public string NameRegex { get; set; }
		public List<int> AvailableAvatarIds { get; set; }
	}
}
