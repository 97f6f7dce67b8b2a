/*
 * Declares an empty class with no base type and no members.
 */
using BoardKings.Building;
using BoardKings.Building.Communication;
using strange.extensions.signal.impl;

namespace AssemblyCSharp
{
    public class ResponseLandingQuestPurchaseFailSignal
    {
    }
}
