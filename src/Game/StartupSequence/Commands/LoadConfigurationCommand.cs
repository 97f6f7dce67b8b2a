/*
 * Passes the economy configuration from the remote configuration service into the economy model,
 * then reports full loading progress for this command and releases it.
 */
using BoardKings.Economy;
using BoardKings.Game.RemoteConfiguration;
using strange.extensions.command.impl;

namespace BoardKings.Game.StartupSequence.Commands
{
    public class LoadConfigurationCommand : Command
    {
        #region Private members
        private static EconomyData _mockData;
        #endregion Private members

        #region Dependencies
        [Inject]
        public IBKLoadingService LoadingService { get; private set; }

        [Inject]
        public IRemoteConfigurationService RemoteConfigurationService { get; private set; }

        [Inject]
        public IEconomyModel EconomyModel { get; private set; }
        #endregion Dependencies

        //-------------------------------------------------------------------------------------------------------------
        public override void Execute()
        {
            // The configuration is fetched synchronously and handed straight to the callback, so
            // the command finishes within Execute.
            OnConfigrationReceived(RemoteConfigurationService.GetEconomyConfiguration());
        }

        //-------------------------------------------------------------------------------------------------------------
        private void OnConfigrationReceived(IEconomyData economyData)
        {
            // The economy model is initialized before progress is reported, so progress never
            // reaches full before the data is in place.
            EconomyModel.Initialize(economyData);

            LoadingService.ReportProgress<LoadConfigurationCommand>(1);
            Release();
        }
    }
}
