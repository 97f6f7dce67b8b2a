/*
 * Splits a resource change into earned and used parts and adds both to the current session
 * statistics.
 */
using BoardKings.Analytics.Events;
using BoardKings.Economy;
using strange.extensions.command.impl;

namespace BoardKings.Analytics.Commands
{
	public class AnalyticsUpdatePlayerResourcesCommand : Command
	{

		[Inject]
		public BKResource ParamModificationDelta { get; private set; }

		[Inject]
		public IBKAnalyticsManager BKAnalyticsManager { get; private set; }
		
		public override void Execute()
		{

			// Nothing is recorded outside a session or for a zero delta.
			if (!BKAnalyticsManager.IsInSession || ParamModificationDelta.IsZero)
			{
				return;
			}

			// Positive components count as earned and negative ones as used with the sign flipped,
			// e.g. Cash +50 and Energy -3 give earned Cash 50 and used Energy 3; each part holds 0
			// where the other applies.
			var earnedResources = new BKResource
			{Cash = ParamModificationDelta.Cash > 0 ? ParamModificationDelta.Cash : 0, Energy = ParamModificationDelta.Energy > 0 ? ParamModificationDelta.Energy : 0, Keys = ParamModificationDelta.Keys > 0 ? ParamModificationDelta.Keys : 0,
				PremiumCurrency = ParamModificationDelta.PremiumCurrency > 0 ? ParamModificationDelta.PremiumCurrency : 0};
			var usedResources = new BKResource {Cash = ParamModificationDelta.Cash < 0 ? -ParamModificationDelta.Cash : 0, Energy = ParamModificationDelta.Energy < 0 ? -ParamModificationDelta.Energy : 0, Keys = ParamModificationDelta.Keys < 0 ? -ParamModificationDelta.Keys : 0,
				PremiumCurrency = ParamModificationDelta.PremiumCurrency < 0 ? -ParamModificationDelta.PremiumCurrency : 0};
			BKAnalyticsManager.SessionStatistics.AddEarnings(earnedResources);
			BKAnalyticsManager.SessionStatistics.AddUsedResources(usedResources);
		}
	}
}
