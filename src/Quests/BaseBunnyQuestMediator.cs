/*
 * Mediator for a quest bubble that follows a bunny. It rechecks affordability whenever player data
 * changes or the view finishes setup, enabling the view when the quest is affordable and disabling
 * it when not. Subclasses supply the affordability test and the display update.
 */
using UnityEngine;
using BoardKings.Building;
using BoardKings.Building.Signals;
using BoardKings.Economy;
using BoardKings.Game.StartupSequence.Signals;
using BoardKings.GUI.Shop.Communication.Signals;
using BoardKings.Game.Signals;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Signals;
using BoardKings.GUI.Shop;
using BoardKings.Logs;
using BoardKings.Player;
using BoardKings.Player.Signals;
using BoardKings.Quests.Signals;
using BoardKings.Services;
using BoardKings.Shop;

namespace BoardKings.Quests
{
	public abstract class BaseBunnyQuestMediator : BaseQuestViewMediator
	{
		#region Injections
		[Inject]
		public PlayerDataChangedSignal PlayerDataChangedSignal { get; private set; }
		#endregion

		#region Abstracts

		public abstract BaseBunnyQuestView MediatedBunnyQuestView { get; }

		protected abstract bool CanAffordQuest();

		protected abstract void UpdateViewAffordability();
		#endregion

		#region Abstracts Overrides
		protected override BaseQuestView MediatedBaseQuestView
		{
			get { return MediatedBunnyQuestView; }
		}
		#endregion

		#region Mediator
		public override void OnRegister()
		{
			PlayerDataChangedSignal.AddListener(SetupViewAffordability);
			MediatedBunnyQuestView.SetupFinished.AddListener(SetupViewAffordability);

			// If setup finished before registration, its signal has already fired, so the check
			// runs now.
			if (MediatedBunnyQuestView.IsSetup)
			{
				SetupViewAffordability();
			}

			base.OnRegister();
		}

		public override void OnRemove()
		{
			PlayerDataChangedSignal.RemoveListener(SetupViewAffordability);
			MediatedBunnyQuestView.SetupFinished.RemoveListener(SetupViewAffordability);

			base.OnRemove();
		}
		#endregion

		#region Methods
		protected void SetupViewAffordability()
		{
			// The display is refreshed before the enable or disable decision, so the view shows
			// current funds either way.
			UpdateViewAffordability();

			bool canAfford = CanAffordQuest();

			if (canAfford)
			{
				MediatedBaseQuestView.EnableQuestView();
			}
			else
			{
				MediatedBaseQuestView.DisableQuestView();
			}
		}
		#endregion
	}
}
