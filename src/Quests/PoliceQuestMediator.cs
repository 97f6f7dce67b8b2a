/*
 * Mediates the police building bubble's cop purchase. The cop offer appears only when the player
 * stands on the tile linked to this building and the landing quest manager has a cop to sell. A
 * dice throw hides it until the move finishes. Buy and close events from the view go to the
 * landing quest manager, and opening the bubble refreshes the price, cop count, capacity and
 * affordability.
 */
using BoardKings.Board;
using BoardKings.Dice.Communication;
using BoardKings.Dice.Signals;
using BoardKings.Economy;
using BoardKings.Player.Signals;
using BoardKings.Police;
using BoardKings.Quests.Signals;

namespace BoardKings.Quests
{
	public class PoliceQuestMediator : BaseDependencyBuildingQuestMediator
	{
		[Inject]
		public PoliceQuestView PoliceQuestView { get; private set; }

		[Inject]
		public MovePlayerFinishedSignal MovePlayerFinishedSignal { get; set; }

		[Inject]
		public ShowDiceThrowSignal ShowDiceThrowSignal { get; set; }
		
		[Inject]
		public IBoardModel BoardModel { get; set; }
		
		[Inject]
		public ILandingQuestManager LandingQuestManager { get; set; }
		
		[Inject]
		public Board.Signals.BoardCreationFinishedSignal BoardCreationFinishedSignal { get; set; }
		
		[Inject]
		public LandingQuestUpdatedSignal LandingQuestUpdatedSignal { get; set; }

		[Inject]
		public ILocalPlayerPoliceModel LocalPlayerPoliceModel { get; set; }
		
		/// <summary>
		/// ShowHideCopQuest combines these two flags, and each handler updates one of them and then
		/// re-evaluates.
		/// </summary>
		private bool _isPlayerOnPolice;
		private bool _hasCopForPurchase;

		protected override BaseBuildingQuestView MediatedBaseBuildingQuestView
		{
			get
			{
				return PoliceQuestView;
			}
		}

		/// <summary>
		/// Works out both flags right away, so the bubble matches the current position and quest
		/// state without waiting for a signal.
		/// </summary>
		public void Start()
		{
            SetIsPlayerOnPolice();
            OnLandingQuestUpdated();
		}

		public override void OnRegister()
		{
			base.OnRegister();
			MovePlayerFinishedSignal.AddListener(OnMovePlayerFinished);
			ShowDiceThrowSignal.AddListener(OnMovePlayerStart);
			LandingQuestUpdatedSignal.AddListener(OnLandingQuestUpdated);
			PoliceQuestView.BuyCopClicked.AddListener(OnBuyCopClicked);
			PoliceQuestView.OnCloseBubble.AddListener(OnCloseBubble);
			PoliceQuestView.PoliceBubbleOpeningSignal.AddListener(RefreshViewInfo);
		}

		public override void OnRemove()
		{
			base.OnRemove();
			MovePlayerFinishedSignal.RemoveListener(OnMovePlayerFinished);
			ShowDiceThrowSignal.RemoveListener(OnMovePlayerStart);
			LandingQuestUpdatedSignal.RemoveListener(OnLandingQuestUpdated);
			PoliceQuestView.BuyCopClicked.RemoveListener(OnBuyCopClicked);
			PoliceQuestView.OnCloseBubble.RemoveListener(OnCloseBubble);
			PoliceQuestView.PoliceBubbleOpeningSignal.RemoveListener(RefreshViewInfo);
		}

		protected override void UpdateViewAffordability()
		{
			// Fake police buildings skip the base affordability update.
			if (MediatedBaseBuildingQuestView.QuestData.UpgradeData.FakePoliceBuilding)
				return;
			
			base.UpdateViewAffordability();
		}

		private void OnCloseBubble(bool purchased)
		{
			LandingQuestManager.CopBubbleClose(purchased);
		}

		private void OnBuyCopClicked()
		{
			LandingQuestManager.PurchaseCop();
		}

		private void OnLandingQuestUpdated()
		{
			_hasCopForPurchase = LandingQuestManager.HasCopToPurchase();
			ShowHideCopQuest();
		}
		
		private void OnMovePlayerFinished(ServerResponseDiceThrow serverResponseDiceThrow)
		{
			// During the tutorial, position is not re-checked after moves, so the flag cleared at
			// throw start stays false.
			if (PlayerModel.IsOnTutorial)
			{
				return;
			}
			
			SetIsPlayerOnPolice();
		}
		
		private void OnMovePlayerStart(System.Collections.Generic.IList<byte> stuff)
		{
			// Clears the flag when a throw starts, so the cop quest is hidden while the player
			// moves.
			_isPlayerOnPolice = false;
			ShowHideCopQuest();
		}
		
		private void SetIsPlayerOnPolice()
		{		
			// The player counts as on police when the building linked to the current path tile is
			// the building this quest upgrades.
			var playerPathTileData = BoardModel.GetPathTile(PlayerModel.CurrentOnBoardIndex);
			var playerLandedPathTile = playerPathTileData.PathTile.LinkedBuildingIndex;
			var policeQuestForBuilding = MediatedBaseBuildingQuestView.QuestData.UpgradeData.BuildingIndexToUpgrade;
			_isPlayerOnPolice = playerLandedPathTile == policeQuestForBuilding;
			ShowHideCopQuest();
		}
		
		private void ShowHideCopQuest()
		{
			if (PoliceQuestView == null)
			{
				return;
			}
			
			var showCopQuest = _isPlayerOnPolice && _hasCopForPurchase;
			if (showCopQuest)
			{
				var currentCopGemPrice = LandingQuestManager.CopGemPrice();
				// Affordability is checked against gems only, at the current cop price.
				var canAfford = ResourcesModel.CanPlayerAffordResource(new BKResource{PremiumCurrency = currentCopGemPrice});
				PoliceQuestView.ShowCopQuest(currentCopGemPrice, LocalPlayerPoliceModel.PoliceCount, BoardModel.CopCapacity, canAfford);
			}
			else
			{
				PoliceQuestView.HideCopQuest();
			}
		}

		private void RefreshViewInfo()
		{
			// Unlike ShowHideCopQuest, this refresh runs whenever the bubble opens, whatever the
			// two flags hold.
			var currentCopGemPrice = LandingQuestManager.CopGemPrice();
			var canAfford = ResourcesModel.CanPlayerAffordResource(new BKResource{PremiumCurrency = currentCopGemPrice});
			PoliceQuestView.RefreshInfo(currentCopGemPrice, LocalPlayerPoliceModel.PoliceCount, BoardModel.CopCapacity, canAfford);
		}
	}
}
