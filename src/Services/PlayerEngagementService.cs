/*
 * Combines several game states into one engaged flag and signals when the player stops being
 * engaged. Start signals for dice flows, the out-of-rolls popup and parties set private flags,
 * their end signals clear them, and train and cutscene state are read live from their services.
 * Each end handler rechecks the whole condition and dispatches PlayerNoLongerEngagedSignal only
 * when nothing holds. Callers can also hold engagement with tokens. Separately, open and close
 * events for the inventory and vending machine gate whether buildings can be clicked.
 */
#region
using System.Collections.Generic;
using BoardKings.Board;
using BoardKings.Core;
using BoardKings.Cutscenes.Action;
using BoardKings.Cutscenes.Signals;
using BoardKings.Dice;
using BoardKings.Dice.Communication;
using BoardKings.Dice.Signals;
using BoardKings.GUI.Popup.Signals;
using BoardKings.LayoutTransition.Data;
using BoardKings.PartyMode.Signals;
using BoardKings.TrainSystem;
using BoardKings.Utils.Tokens;
using strange.extensions.signal.impl;
#endregion

namespace BoardKings.Services
{
    /// <summary>
    /// Play Engagement is a service that logically decide if needs to keep the game slow or alive.
    /// This is aggregated service of other data such as cutscene is playing, train slowmotion etc.
    /// </summary>
    public class PlayerEngagementService : IPlayerEngagementService
    {
        [Inject]
        public IBoardModel BoardModel { get; private set; }

        [Inject]
        public ITrainSystemService TrainSystemService { get; private set; }

        [Inject]
        public ISomethingBigHappenedService SomethingBigHappenedService { get; private set; }

        [Inject]
        public ICutsceneSystem CutsceneSystem { get; private set; }

        [Inject]
        public PartyAboutToStartSignal PartyAboutToStartSignal { get; private set; }

        [Inject]
        public PartyEndedSignal PartyEndedSignal { get; private set; }

        [Inject]
        public StartDiceFlowSignal StartDiceFlowSignal { get; private set; }

        [Inject]
        public StartAttackDiceFlowSignal StartAttackDiceFlowSignal { get; private set; }

        [Inject]
        public StartTransitionDiceFlowSignal StartTransitionDiceFlowSignal { get; set; }

        [Inject]
        public DiceFlowEndedSignal DiceFlowEndedSignal { get; set; }

        [Inject]
        public AttackDiceFlowEndedSignal AttackDiceFlowEndedSignal { get; set; }

        [Inject]
        public StartNotEnoughRollsSignal StartNotEnoughRollsSignal { get; private set; }

        [Inject]
        public EndOutOfRollsSignal EndOutOfRollsSignal { get; private set; }

        [Inject]
        public CutsceneHasEndedSignal CutsceneHasEndedSignal { get; private set; }

        /// <summary>
        /// Hands out the tokens of RetainEngagement; each token still borrowed keeps the player
        /// engaged.
        /// </summary>
        private readonly TokenManager _clientLockManager = new TokenManager();

        private int _clientLockCount
        {
            get
            {
                return this._clientLockManager.BorrowedTokenCount;
            }
        }

        /// <summary>
        /// True while any of these six conditions holds; the building-click gate below is not one
        /// of them.
        /// </summary>
        public bool IsPlayerEngaged
        {
            get
            {
                return this._isInMiddleOfRoll
                       || this.TrainSystemService.IsOnTrain
                       || this._isInMiddleOfNotEnoughRollsPopup
                       || this._clientLockCount > 0
                       || this.CutsceneSystem.IsCutscenePlaying
                       || this._partyOn;
            }
        }

        private bool _partyOn;

        private bool _isInMiddleOfRoll;

        private bool _isInMiddleOfNotEnoughRollsPopup;

        private SomethingBigHappenedType _lastSomethingBigHappened;

        private string _somethingBigHappenedServiceToken;

        /// <summary>
        /// Starts true; cleared by the first tracked opening and restored only when that same kind
        /// of thing closes.
        /// </summary>
        private bool _allowBuildingClicked = true;

        public bool CanClickBuildings
        {
            get
            {
                return this._allowBuildingClicked;
            }
        }

        private readonly Signal _playerNoLongerEngagedSignal = new Signal();

        public Signal PlayerNoLongerEngagedSignal
        {
            get
            {
                return this._playerNoLongerEngagedSignal;
            }
        }

        public bool IsProcessingQuest { get; set; }

        /// <summary>
        /// Listeners are attached once, after injection, so the injected signals and
        /// TrainSystemService must be present by then. All three dice-flow starts share one handler
        /// and both dice-flow ends share another, so the roll flag is a single bool: one end signal
        /// clears it however many starts came before.
        /// </summary>
        [PostConstruct]
        public void PostConstruct()
        {
            // hook on all the signals
            this.StartDiceFlowSignal.AddListener(this.OnStartDiceFlow);
            this.StartAttackDiceFlowSignal.AddListener(this.OnStartDiceFlow);
            this.StartTransitionDiceFlowSignal.AddListener(this.OnStartDiceFlow);
            this.DiceFlowEndedSignal.AddListener(this.FinishRoll);
            this.AttackDiceFlowEndedSignal.AddListener(this.FinishRoll);
            this.StartNotEnoughRollsSignal.AddListener(this.OnStartOutOfRolls);
            this.EndOutOfRollsSignal.AddListener(this.OnEndOutOfRolls);
            this.CutsceneHasEndedSignal.AddListener(this.OnCutsceneEnded);
            this.PartyAboutToStartSignal.AddListener(this.OnPartyStarting);
            this.PartyEndedSignal.AddListener(this.OnPartyEnded);
            this.TrainSystemService.IsOnTrainChangedSignal.AddListener(this.IsOnTrainChanged);

            // Registers only for Opened and Closed actions of Inventory and VendingMachine; the
            // token returned by the registration is kept in a field.
            var supportedBigHappenings = new List<SomethingBigHappenedType>
            {
                SomethingBigHappenedType.Inventory,
                SomethingBigHappenedType.VendingMachine
            };
            var supportedActionTypes = new List<SomethingBigHappenedActionType>
            {
                SomethingBigHappenedActionType.Opened,
                SomethingBigHappenedActionType.Closed
            };

            this._somethingBigHappenedServiceToken = this.SomethingBigHappenedService.RegisterToSomethingBig(supportedActionTypes, supportedBigHappenings, this.SomethingBigHappened);
        }

        private void SomethingBigHappened(SomethingBigHappenedActionType somethingBigHappenedAction, SomethingBigHappenedType whatHappened)
        {
            switch (somethingBigHappenedAction)
            {
                case SomethingBigHappenedActionType.Opened:
                {
                    SomethingBigStarted(whatHappened);
                    break;
                }
                case SomethingBigHappenedActionType.Closed:
                {
                    SomethingBigEnded(whatHappened);
                    break;
                }
            }
        }

        /// <summary>
        /// While clicks are already blocked another opening is ignored, so only the first one is
        /// remembered.
        /// </summary>
        private void SomethingBigStarted(SomethingBigHappenedType whatHappened)
        {
            if (!this._allowBuildingClicked)
            {
                return;
            }

            this._allowBuildingClicked = false;
            this._lastSomethingBigHappened = whatHappened;
        }

        /// <summary>
        /// Example: Inventory opens, then VendingMachine opens and is ignored; VendingMachine
        /// closing leaves clicks blocked, and only Inventory closing restores them.
        /// </summary>
        private void SomethingBigEnded(SomethingBigHappenedType whatHappened)
        {
            if (this._allowBuildingClicked)
            {
                return;
            }
            else if (whatHappened == this._lastSomethingBigHappened)
            {
                this._allowBuildingClicked = true;
            }
        }

        public string RetainEngagement()
        {
            return this._clientLockManager.GetToken();
        }

        /// <summary>
        /// Returning a token can end engagement, so the state is rechecked right after.
        /// </summary>
        public void ReleaseEngagement(string token)
        {
            this._clientLockManager.ReturnToken(token);
            NotifyEngagementChanged();
        }

        /// <summary>
        /// Start handlers only set flags and never notify, since engagement can only have grown.
        /// </summary>
        private void OnStartDiceFlow(IDiceResultsServerResponse diceResult)
        {
            this._isInMiddleOfRoll = true;
        }

        private void FinishRoll(List<byte> diceResults)
        {
            this._isInMiddleOfRoll = false;
            NotifyEngagementChanged();
        }

        private void OnStartOutOfRolls()
        {
            this._isInMiddleOfNotEnoughRollsPopup = true;
        }

        private void OnEndOutOfRolls()
        {
            this._isInMiddleOfNotEnoughRollsPopup = false;
            NotifyEngagementChanged();
        }

        /// <summary>
        /// Boarding the train only adds engagement and needs no check; getting off can end it.
        /// </summary>
        private void IsOnTrainChanged(bool isOnTrain)
        {
            if (isOnTrain)
            {
                return;
            }
            NotifyEngagementChanged();
        }

        /// <summary>
        /// Cutscene state is read from CutsceneSystem, so this handler only triggers the recheck.
        /// </summary>
        private void OnCutsceneEnded()
        {
            NotifyEngagementChanged();
        }

        private void OnPartyStarting()
        {
            this._partyOn = true;
        }

        private void OnPartyEnded()
        {
            this._partyOn = false;
            NotifyEngagementChanged();
        }

        /// <summary>
        /// Runs after every end event, so listeners may receive the signal several times in a row
        /// while nothing is engaged.
        /// </summary>
        private void NotifyEngagementChanged()
        {
            if (!this.IsPlayerEngaged)
            {
                this.PlayerNoLongerEngagedSignal.Dispatch();
            }
        }
    }
}
