/*
 * Stores the local player's police count and refresh offer price, dispatching a settings-changed
 * signal when the price is assigned.
 */
using BoardKings.Player;
using BoardKings.Police.Signals;

namespace BoardKings.Police
{
	public class LocalPlayerPoliceModel : ILocalPlayerPoliceModel
	{
		[Inject]
		public PoliceRefreshOfferSettingsChangedSignal PoliceRefreshOfferSettingsChangedSignal { get; private set; }

		private int _policeRefreshOfferPrice = 0;

		public int PoliceCount { get; set; }
		public int PoliceRefreshOfferPrice
		{
			get => _policeRefreshOfferPrice;
			set
			{
				if (_policeRefreshOfferPrice != value)
				{
					_policeRefreshOfferPrice = value;
				}

				// Dispatched on every assignment, even when the value is unchanged.
				PoliceRefreshOfferSettingsChangedSignal.Dispatch();
			}
		}

		public void InitializePoliceRefreshOfferPrice(int offerPrice)
		{
            // Writes the field directly, so no settings-changed signal is sent.
            _policeRefreshOfferPrice = offerPrice;
        }
	}
}
