/*
 * Holds the player's keys, energy and premium currency, exposing both plain and Real values. It
 * starts from player data, can update continuously from a starting resource set until stopped,
 * tracks current and ideal income, and checks whether a price is affordable. Separate calls modify
 * resources visually, update the model, or do both, and the single setters take a silentUpdate
 * flag that is false by default.
 */
using BoardKings.Building;
using BoardKings.Player;

namespace BoardKings.Economy
{
    public interface IResourcesModel
    {
        bool IsInitialized { get; }

        long Keys { get; }
        int Energy { get; }
        int PremiumCurrency { get; }

        long RealKeys { get; }
        int RealEnergy { get; }
        int RealPremiumCurrency { get; }

        BKResource IdealIncome { get; }
        BKResource CurrentIncome { get; }

        void InitPlayerResources(PlayerData playerData);
        void StartUpdatingResourcesContinuously(BKResource currentResources);
        /// <summary>
        /// Both incomes are nullable, so either may be passed as null.
        /// </summary>
        void UpdateIncome(BKResource? currentIncome, BKResource? idealIncome);
        BKResource GetPlayerResourcesClone();
        BKResource GetRealPlayerResourcesClone();
        void SetPlayerResources(BKResource resources);

        void SetEnergy(int energy, bool silentUpdate = false);
        void SetKeys(long keys, bool silentUpdate = false);
        void SetPremium(int premium, bool silentUpdate = false);

        bool CanPlayerAffordResource(BKResource price);

        void UpdateResourceModel(BKResource resourceDelta);
        void ModifyResourcesVisualy(BKResource resourceDelta);
        void ModifyResources(BKResource resourceDelta);
        void StopUpdatingResourcesContinuously(bool notify);
    }
}
