/*
 * Holds the player's resources as two snapshots: a displayed value that the UI reads and a last
 * full value that tracks the true total while a continuous update runs. Between
 * StartUpdatingResourcesContinuously and StopUpdatingResourcesContinuously, new totals become
 * deltas against the last full snapshot and are applied to the displayed one, and the Real
 * properties report the last full snapshot. Outside that window the displayed snapshot is the
 * truth. Changes are announced through PlayerResourcesModifiedSignal with the delta,
 * PlayerDataChangedSignal with no data, and PlayerIncomeChangedSignal for income.
 */
using BoardKings.Player;
using BoardKings.Player.Signals;
using MideRel.Logs;
using strange.extensions.injector.api;
using UnityEngine;

namespace BoardKings.Economy
{
    public class ResourcesModel : IResourcesModel
    {
        [Inject]
        public PlayerIncomeChangedSignal PlayerIncomeChangedSignal { get; private set; }
        [Inject]
        public PlayerResourcesModifiedSignal PlayerResourcesModifiedSignal { get; private set; }
        [Inject]
        public PlayerDataChangedSignal PlayerDataChangedSignal { get; private set; }

        public bool IsInitialized { get { return _initialized; } }

        public long Keys { get { return _displayedResources.Keys; } }
        public int PremiumCurrency { get { return _displayedResources.PremiumCurrency; } }
        public int Energy { get { return _displayedResources.Energy; } }

        /// <summary>
        /// While updating, these return the last full totals, which can run ahead of the displayed
        /// values that are still catching up.
        /// </summary>
        public long RealKeys { get { return _isUpdating ? _lastFullResources.Keys : Keys; } }
        public int RealPremiumCurrency { get { return _isUpdating ? _lastFullResources.PremiumCurrency : PremiumCurrency; } }
        public int RealEnergy { get { return _isUpdating ? _lastFullResources.Energy : Energy; } }

        public BKResource IdealIncome { get { return _idealIncome; } }
        public BKResource CurrentIncome { get { return _currentIncome; } }

        private BKResource _displayedResources;
        private BKResource _lastFullResources;
        private BKResource _idealIncome;
        private BKResource _currentIncome;
        private bool _isUpdating;
        private bool _initialized;

        public ResourcesModel()
        {
        }

        public void InitPlayerResources(PlayerData playerData)
        {
            if (playerData == null)
            {
                return;
            }
            _initialized = true;

            // Both snapshots start equal, so the first delta during an update is measured from the
            // loaded totals.
            _lastFullResources = _displayedResources = playerData.Resources;
        }

        public void UpdateIncome(BKResource? currentIncome, BKResource? idealIncome)
        {
            // Both null means nothing to change; a single null keeps the stored value for that
            // side.
            if (currentIncome == null && idealIncome == null)
            {
                return;
            }
             
            currentIncome = currentIncome ?? _currentIncome;
            idealIncome = idealIncome ?? _idealIncome;

            // The signal fires only when either income differs component-wise from the stored one,
            // so repeating the same values stays silent.
            if (currentIncome != _currentIncome || idealIncome != _idealIncome)
            {
                _currentIncome = currentIncome.Value;
                _idealIncome = idealIncome.Value;

                PlayerIncomeChangedSignal.Dispatch();
            }
        }
        public BKResource GetPlayerResourcesClone()
        {
            return _displayedResources.Clone();
        }

        public BKResource GetRealPlayerResourcesClone()
        {
            return _isUpdating ? _lastFullResources.Clone() : _displayedResources.Clone();
        }

        public void StartUpdatingResourcesContinuously(BKResource currentResources)
        {
            _lastFullResources = currentResources;
            _isUpdating = true;
        }

        /// <summary>
        /// During an update, the difference from the last full totals is applied to the displayed
        /// values with signals. For example, last full Keys 50 and new Keys 60 add 10 to the
        /// displayed Keys. In both branches the new totals become the last full snapshot.
        /// </summary>
        public void SetPlayerResources(BKResource resources)
        {
            if (_isUpdating)
            {
                BKResource resourceDelta = resources - _lastFullResources;
                ModifyResources(resourceDelta);
            }
            else
            {
                //_isUpdating is false, so _displayedResources are the current resources
                SetFullResourcesImmediate(resources, true);
            }

            _lastFullResources = resources;
        }

        public void SetEnergy(int energy, bool silentUpdate = false)
        {
            SetPartialResources(new BKResource { Energy = energy }, PurchaseItemType.Energy, silentUpdate);
        }

        public void SetKeys(long keys, bool silentUpdate = false)
        {
            SetPartialResources(new BKResource { Keys = keys }, PurchaseItemType.Keys, silentUpdate);
        }

        public void SetPremium(int premium, bool silentUpdate = false)
        {
            SetPartialResources(new BKResource { PremiumCurrency = premium }, PurchaseItemType.Premium, silentUpdate);
        }

        public void UpdateResourceModel(BKResource resourceDelta)
        {
            UpdateResources(resourceDelta);

            PlayerResourcesModifiedSignal.Dispatch(resourceDelta);
        }

        /// <summary>
        /// Only dispatches PlayerDataChangedSignal, which carries no data.
        /// </summary>
        public void ModifyResourcesVisualy(BKResource resourceDelta)
        {
            PlayerDataChangedSignal.Dispatch();
        }

        /// <summary>
        /// Order matters: the model changes and PlayerResourcesModifiedSignal carries the delta
        /// before the general data-changed signal fires.
        /// </summary>
        public void ModifyResources(BKResource resourceDelta)
        {
            UpdateResourceModel(resourceDelta);

            ModifyResourcesVisualy(resourceDelta);
        }

        public bool CanPlayerAffordResource(BKResource price)
        {
            // Checks against the displayed snapshot, not the Real values, so during an update it
            // reflects what is shown.
            return _displayedResources.CanAfford(price);
        }

        /// <summary>
        /// Snaps the displayed values to the last full totals, ending any catching-up state.
        /// </summary>
        public void StopUpdatingResourcesContinuously(bool notify)
        {
            _isUpdating = false;
            SetFullResourcesImmediate(_lastFullResources, notify);
        }

        private void SetPartialResources(BKResource partialResources, PurchaseItemType itemType, bool silentUpdate = false)
        {
            // This is a struct copy. Only the one field chosen by itemType is overwritten, and the
            // others keep their current values; an item type outside the three cases changes
            // nothing.
            BKResource resourcesToUpdate = _isUpdating ? _lastFullResources : _displayedResources;

            switch (itemType)
            {
                case PurchaseItemType.Keys:
                    resourcesToUpdate.Keys = partialResources.Keys;
                    break;

                case PurchaseItemType.Premium:
                    resourcesToUpdate.PremiumCurrency = partialResources.PremiumCurrency;
                    break;

                case PurchaseItemType.Energy:
                    resourcesToUpdate.Energy = partialResources.Energy;
                    break;
            }

            SetRelevantResources(resourcesToUpdate);

            if (!silentUpdate)
            {
                PlayerDataChangedSignal.Dispatch();
            }
        }

        private void SetRelevantResources(BKResource resourcesToUpdate)
        {
            if (_isUpdating)
            {
                // Example: with last full Energy 20 and displayed Energy 12 mid-update,
                // SetEnergy(25) gives a delta of 5. The displayed Energy becomes 17 and the last
                // full Energy 25.
                BKResource resourceDelta = resourcesToUpdate - _lastFullResources;
                UpdateResources(resourceDelta);

                _lastFullResources = resourcesToUpdate;
            }
            else
            {
                _displayedResources = resourcesToUpdate;
            }
        }

        private void UpdateResources(BKResource resourceDelta)
        {
            // Cash in the delta is ignored here. Only Keys are clamped at 0, so displayed Keys 10
            // with a delta of -15 ends at 0, while Energy and PremiumCurrency can go negative.
            _displayedResources.Keys += resourceDelta.Keys;

            if (_displayedResources.Keys < 0)
            {
                _displayedResources.Keys = 0;
            }

            _displayedResources.Energy += resourceDelta.Energy;
            _displayedResources.PremiumCurrency += resourceDelta.PremiumCurrency;
        }

        private void SetFullResourcesImmediate(BKResource resources, bool notify)
        {
            _displayedResources = resources;

            if (notify)
            {
                PlayerDataChangedSignal.Dispatch();
            }
        }
    }
}
