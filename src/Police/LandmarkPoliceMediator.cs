/*
 * Relays the police view's deployed event to the PoliceArrivedToTileSignal, forwarding the
 * landmark tile index.
 */
using strange.extensions.mediation.impl;
using BoardKings.Police.Signals;

namespace BoardKings.Police
{
	public class LandmarkPoliceMediator : Mediator
	{
		[Inject] public LandmarkPoliceView	MediatedLandmarkPoliceView { get; set; } 

		[Inject] public PoliceArrivedToTileSignal PoliceArrivedToTileSignal { get; private set; }
		
		public override void OnRegister()
		{
			// Subscribed on register and unsubscribed on remove, so the handler is detached
			// together with the mediator.
			MediatedLandmarkPoliceView.OnPoliceDeployed += OnPoliceDeployed;
		}

		public override void OnRemove()
		{
			MediatedLandmarkPoliceView.OnPoliceDeployed -= OnPoliceDeployed;
		}

		private void OnPoliceDeployed(int landmarkTileIndex)
		{
			PoliceArrivedToTileSignal.Dispatch(landmarkTileIndex);
		}
	}
}
