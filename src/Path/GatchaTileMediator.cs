/*
 * Shows or hides the gatcha tile's unlock requirement label. On enable it writes the required
 * bunny count and shows the label only while the gatcha is locked. Player data changes then keep
 * the label visible only while the score is below the requirement, and hiding the gatcha hides the
 * label.
 */
using BoardKings.Board;
using BoardKings.Gatcha;
using BoardKings.Gatcha.Signals;
using BoardKings.Player;
using BoardKings.Player.Signals;
using BoardKings.Utils.StrangeIOC;

namespace BoardKings.Path
{
	public class GatchaTileMediator : BaseMediator<GatchaTileView>
	{
		[Inject] public IPlayerModel PlayerModel { get; set; }
		[Inject] public IBoardModel BoardModel { get; set; }
		[Inject] public IVendingMachineModel VendingMachineModel { get; private set; }

		public override void OnRegister()
		{
			base.OnRegister();
			AddListener<HideGatchaSignal>(OnExitVendingMachine);
			AddListener<PlayerDataChangedSignal>(OnPlayerDataChanged);
		}

		public override void OnEnabled()
		{
			base.OnEnabled();
			MediatedView.SetBunniesRequirementLabel(VendingMachineModel.BunniesToUnlockAmount);
			MediatedView.SetTileTextState(!VendingMachineModel.IsGatchaUnlocked);
			OnPlayerDataChanged();
		}

		private void OnPlayerDataChanged()
		{
			// Once the gatcha is unlocked, score changes no longer affect the label.
			if (VendingMachineModel.IsGatchaUnlocked)
			{
				return;
			}

			// For example, a score of 40 against a requirement of 50 keeps the label visible,
			// while 50 or more hides it.
			bool isLocked = PlayerModel.Score < VendingMachineModel.BunniesToUnlockAmount;
			MediatedView.SetTileTextState(isLocked);
		}

		private void OnExitVendingMachine()
		{
			MediatedView.SetTileTextState(false);
		}
	}
}
