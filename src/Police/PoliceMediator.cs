/*
 * Ties one police car's movement to sound, crowd behaviour and game signals. When the car starts
 * moving it plays a looping siren and has the population service avoid the car's transform. When
 * it finishes it ends that avoidance, dispatches PoliceArrivedToTileSignal with the tile index and
 * stops the siren. PoliceView also raises the finish event from OnDisable, so hiding or destroying
 * a car runs the same cleanup.
 */
using BoardKings.Audio.PlaybackToken;
using BoardKings.Audio.SFX;
using BoardKings.Population;
using BoardKings.Population.ObnoNo;
using BoardKings.Police.Signals;
using strange.extensions.mediation.impl;

namespace BoardKings.Police
{
    public class PoliceMediator : Mediator
    {
        [Inject]
        public PoliceView MediatedPoliceView { get; set; }

        [Inject]
        public ISFXManager SFXManager { get; set; }
        
        [Inject]
        public IPopulationService PopulationService { get; private set; }

        [Inject]
        public PoliceArrivedToTileSignal PoliceArrivedToTileSignal { get; private set; }

        /// <summary>
        /// Kept from start to finish so the looping siren can be stopped; cleared afterwards so a
        /// repeated finish skips the stop.
        /// </summary>
        private IAudioPlaybackToken _policeSirenSound;

        public override void OnRegister()
        {
            MediatedPoliceView.OnPoliceFinishTweensSequence += OnPoliceFinishTweensSequence;
            MediatedPoliceView.OnPoliceStartTweensSequence += OnPoliceStartTweensSequence;
        }

        public override void OnRemove()
        {
            MediatedPoliceView.OnPoliceFinishTweensSequence -= OnPoliceFinishTweensSequence;
            MediatedPoliceView.OnPoliceStartTweensSequence -= OnPoliceStartTweensSequence;
        }

        private void OnPoliceFinishTweensSequence(int pathTileIndex)
        {
            PopulationService.AviodEventEnded(PopulationAvoidType.PoliceCar, MediatedPoliceView.gameObject.transform);
            PoliceArrivedToTileSignal.Dispatch(pathTileIndex);
            if (_policeSirenSound != null)
            {
                _policeSirenSound.Stop();
                _policeSirenSound = null;
            }
        }

        private void OnPoliceStartTweensSequence()
        {
            _policeSirenSound = SFXManager.Play("PoliceSiren", true);
            PopulationService.AviodEventStarted(PopulationAvoidType.PoliceCar, MediatedPoliceView.gameObject.transform);
        }
    }
}
