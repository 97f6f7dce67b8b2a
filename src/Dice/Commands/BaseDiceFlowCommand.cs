using System;
using BoardKings.Dice.Signals;
using BoardKings.Player;
using BoardKings.Player.Signals;
using BoardKings.Quests;
using BoardKings.Quests.Signals;
using BoardKings.Services;
using strange.extensions.command.impl;
using strange.extensions.promise.api;
using strange.extensions.promise.impl;

namespace BoardKings.Dice.Commands
{
    /// <summary>
    /// Base flow command which handles dice flow to both player and landing dice
    /// </summary>
    public abstract class BaseDiceFlowCommand : Command
    {
        /// <summary>
        /// Progress above 0.85 counts as the dice having shown, letting the token start moving
        /// before the dice animation fully ends.
        /// </summary>
        private const float ANIMATION_PROGRESS_THRESHOLD = 0.85f;
        #region Fields

        /// <summary>
        /// Readonly promises shared with subclasses; ShowDice or the dice animation fulfils the
        /// first, the move view fulfils the second.
        /// </summary>
        protected readonly IPromise _showDicePromise = new Promise();
        protected readonly IPromise _movePlayerPromise = new Promise();

        #endregion

        #region Properties
        [Inject]
        public SelfFocusPlayerSignal SelfFocusPlayerSignal { get; private set; }

        [Inject]
        public DiceAnimationStartedSignal DiceAnimationStartedSignal { get; private set; }

        [Inject]
        public IBKEventService BKEventService { get; private set; }
        #endregion

        #region Public Methods
        /// <summary>
        /// A promise driven flow
        /// </summary>
        /// Flow:
        /// 1 - Local dice throw animation sequence begins
        /// 2 - Once the dice animation passes the progress threshold, showPromise fulfilled
        /// 3 - On fulfill, run move player animation
        /// 4 - Once move player animation finished, handle the landing and end the flow
        public override void Execute()
        {
            // Retain keeps the command alive across the async promises; FlowEnded must call
            // Release or the command never ends.
            Retain();
            FlowStarted();
            // Handlers are wired before ShowDice runs, because a subclass may fulfil
            // _showDicePromise synchronously inside it.
            _showDicePromise.Then(MovePlayer);
            DiceAnimationStartedSignal.AddOnce(
                diceAnimationPromise => {
                    // The progress callback fires many times; the flag makes the show promise
                    // dispatch only once.
                    var hasDispatched = false;
                    diceAnimationPromise.Progress(progress =>
                    {
                        if (progress > ANIMATION_PROGRESS_THRESHOLD && !hasDispatched)
                        {
                            _showDicePromise.Dispatch();
                            hasDispatched = true;
                        }
                    });
                }
            );
            _movePlayerPromise
                .Then(PlayerFinishedMove)
                .Finally(FlowEnded);
            SelfFocusPlayerSignal.Dispatch();

            ShowDice();
        }

        protected virtual void FlowStarted()
        {

        }

        protected virtual void PlayerFinishedMove()
        {
            OnPlayerFinishedMove();
        }

        /// <summary>
        /// Overrides must call this base so the command is released.
        /// </summary>
        protected virtual void FlowEnded()
        {
            Release();
        }

        protected abstract void ShowDice();

        protected abstract void MovePlayer();

        protected abstract void OnPlayerFinishedMove();

        #endregion
    }
}
