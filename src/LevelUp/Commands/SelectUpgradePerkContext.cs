/*
 * Carries one perk selection into ResponseSelectUpgradePerkCommand: the server response, both
 * offered perks, the upgrade request and the promise the command resolves when it finishes.
 */
using BoardKings.Building;
using BoardKings.LevelUp.Communication;
using RSG;

namespace BoardKings.LevelUp.Commands
{
    /// <summary>
    /// As parameter for the select upgrade perk command.
    /// </summary>
    public class SelectUpgradePerkContext
    {
        public ServerResponseSelectUpgradePerk ParamServerResponseSelectPerk { get; set; }
        public PerkData SelectedPerk { get; set; }
        public PerkData OtherPerk { get; set; }
        public BuildingUpgradeRequestData UpgradeData { get; set; }
        /// <summary>
        /// Resolved by the command on both the failure and success paths, so the dispatcher can
        /// wait on it.
        /// </summary>
        public Promise CallbackPromise { get; set; }
    }
}
