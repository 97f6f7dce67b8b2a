/*
 * Links the coins admin form to the resources model and to the set-resources request. On register
 * it fills the form with current keys, premium currency and energy. A set request fills in any
 * missing value from the model and is dispatched only if at least one value is set. Sync refills
 * the form, and each ResponseSetResourcesSignal blinks the result colour and logs any error text.
 */
using BoardKings.Economy;
using BoardKings.GUI.AdminPanel.Communication.ServerObjects;
using BoardKings.GUI.AdminPanel.Signals;
using BoardKings.Utils.StrangeIOC;
using MideRel.Extensions;
using MideRel.Logs;
using JetBrains.Annotations;

namespace BoardKings.GUI.AdminPanel {
    public class CoinsAdminPanelMediator : BaseMediator<CoinsAdminPanelView> {

        #region Injects

        [Inject]
        public IResourcesModel ResourcesModel { get; set; }

        [Inject]
        public RequestSetResourcesSignal RequestSetResourcesSignal { get; set; }
        
        #endregion
        
        #region Lifecycle

        public override void OnRegister() {
            MediatedView.SetResourcesEvent += OnSetResources;
            MediatedView.GetResourcesEvent += OnResourcesSync;
            // Receives the outcome that AddPlayerResourcesCommand dispatches: success, plus an
            // error message on failure.
            AddListener<ResponseSetResourcesSignal, bool, string>(OnResourceRemotlySet);

            InitializeResourcesFields();
        }

        public override void OnRemove() {
            MediatedView.SetResourcesEvent -= OnSetResources;
            MediatedView.GetResourcesEvent -= OnResourcesSync;
        }

        #endregion
        

        /// <summary>
        /// PopulateDefaults fills only null fields, so values that came from the form win. For
        /// example, Keys 500 with Gems null and a model premium currency of 30 sends Keys 500 and
        /// Gems 30. IsValid fails only if every field is still null after the fill.
        /// </summary>
        void OnSetResources(PlayerResourcesFieldModel resources) {
            resources.PopulateDefaults(ResourcesModel.Keys, ResourcesModel.PremiumCurrency, ResourcesModel.Energy);
            if (resources.IsValid()) {
                RequestSetResourcesSignal.Dispatch(resources);
            }
        }

        void OnResourcesSync() {
            InitializeResourcesFields();
        }

        void InitializeResourcesFields() {
            MediatedView.SetResourcesFields(
                PlayerResourcesFieldModel.CreatePlayerResources(
                    ResourcesModel.Keys,
                    ResourcesModel.PremiumCurrency,
                    ResourcesModel.Energy
                )
            );
        }

        /// <summary>
        /// errorMessage is null when the request succeeds, so only failures are logged.
        /// </summary>
        void OnResourceRemotlySet(bool success, [CanBeNull] string errorMessage)
        {
            MediatedView.BlinkResponseStatus(success);
            if (!errorMessage.IsNullOrEmpty()) JalsaVio.Log(errorMessage, LogLevelType.Error);
        }
    }
}
