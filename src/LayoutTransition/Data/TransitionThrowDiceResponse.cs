/*
 * Holds dice-throw results as a plain settable object that implements the dice server-response
 * interface, so code expecting that interface can read it.
 */
using BoardKings.Dice.Communication;
using BoardKings.Player;
using System.Collections.Generic;

namespace BoardKings.LayoutTransition.Data
{
    public class TransitionThrowDiceResponse : IDiceResultsServerResponse
    {
        public TransitionThrowDiceResponse() { }

        #region IDiceResultsServerResponse implementation

        public List<byte> DiceResults { get; set; }
        public PlayerWorldPositionMoveData MoveData { get; set; }
        /// <summary>
        /// Nullable, so a response can leave out the double-bonus factor entirely instead of
        /// sending zero.
        /// </summary>
        public int? DoubleBonusFactor { get; set; }

        #endregion
    }
}
