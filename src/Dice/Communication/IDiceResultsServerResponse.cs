/*
 * Server dice result: byte die values and an optional double bonus factor.
 */
using System.Collections.Generic;

namespace BoardKings.Dice.Communication
{
    public interface IDiceResultsServerResponse
    {
        List<byte> DiceResults { get; }
        int? DoubleBonusFactor { get; }
    }
}
