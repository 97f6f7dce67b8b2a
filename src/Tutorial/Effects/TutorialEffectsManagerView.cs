/*
 * Holds the tutorial's camera spots and particle effects, which are assigned in the Unity
 * inspector. The camera data is exposed only through read-only properties, and there are four
 * methods that start effects. Each of those methods goes through one private helper that skips an
 * unassigned effect, or else activates the effect's object and then plays it. The class keeps no
 * state of its own and needs no particular order of calls.
 */
using strange.extensions.mediation.impl;
using UnityEngine;

namespace BoardKings.Tutorial.Effects
{
    /// <summary>
    /// The tutorial's camera spots and its particle effects, placed in the scene.
    /// </summary>
    public class TutorialEffectsManagerView : View
    {
        /// <summary>
        /// The tutorial's start uses an array of camera spots, while every other step has a single
        /// spot.
        /// </summary>
        [SerializeField] private CameraDirectionData[] _startTutorialCameraDirectionData;
        [SerializeField] private CameraDirectionData _firstUpgradeCameraDirectionData;
        [SerializeField] private CameraDirectionData _firstVisitorCameraDirectionData;
        [SerializeField] private CameraDirectionData _fixCameraDirectionData;
        [SerializeField] private CameraDirectionData _jailCameraDirectionData;
        [SerializeField] private CameraDirectionData _jailFineCameraDirectionData;
        [SerializeField] private CameraDirectionData _noCashPiggyBankCameraDirectionData;
        [SerializeField] private CameraDirectionData _policeCarCameraDirectionData;
        [SerializeField] private CameraDirectionData _townHallCameraDirectionData;

        /// <summary>
        /// Any effect may be left unassigned in the scene, and playing it then does nothing.
        /// </summary>
        [SerializeField] private ParticleSystem _cashJailToPoliceEffect;
        [SerializeField] private ParticleSystem _cashToPiggyBankEffect;
        [SerializeField] private ParticleSystem _piggyRisingStarsEffect;
        [SerializeField] private ParticleSystem _policeRisingStarsEffect;

        public CameraDirectionData[] StartTutorialCameraDirectionData { get { return _startTutorialCameraDirectionData; } }
        public CameraDirectionData FirstUpgradeCameraDirectionData { get { return _firstUpgradeCameraDirectionData; } }
        public CameraDirectionData FirstVisitorCameraDirectionData { get { return _firstVisitorCameraDirectionData; } }
        public CameraDirectionData FixCameraDirectionData { get { return _fixCameraDirectionData; } }
        public CameraDirectionData JailCameraDirectionData { get { return _jailCameraDirectionData; } }
        public CameraDirectionData JailFineCameraDirectionData { get { return _jailFineCameraDirectionData; } }
        public CameraDirectionData NoCashPiggyBankCameraDirectionData { get { return _noCashPiggyBankCameraDirectionData; } }
        public CameraDirectionData PoliceCarCameraDirectionData { get { return _policeCarCameraDirectionData; } }
        public CameraDirectionData TownHallCameraDirectionData { get { return _townHallCameraDirectionData; } }

        public void PlayCashJailToPolice() { Play(_cashJailToPoliceEffect); }
        public void PlayCashToPiggyBank() { Play(_cashToPiggyBankEffect); }
        public void PlayPiggyRisingStars() { Play(_piggyRisingStarsEffect); }
        public void PlayPoliceRisingStars() { Play(_policeRisingStarsEffect); }

        private static void Play(ParticleSystem effect)
        {
            // Unity's overloaded == also treats a destroyed effect as null, so both cases return
            // quietly.
            if (effect == null)
            {
                return;
            }
            // The object is switched on before Play, so an effect kept inactive in the scene can
            // show.
            effect.gameObject.SetActive(true);
            effect.Play();
        }
    }
}
