/*
 * Tutorial variant of the layout box: besides the ILayoutBox references it holds camera settings
 * and forwards animation-event trigger strings through a signal. The mediator reads the durations,
 * direction data and shake data when those triggers arrive, so these fields must be set for every
 * trigger the animation fires.
 */
using BoardKings.GameCamera;
using BoardKings.Layouts.InGame;
using BoardKings.Tutorial.Effects;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Board {
    public class TutorialBoxView : View, ILayoutBox {
        [SerializeField] private Animator _animator;
        [SerializeField] private MeshRenderer[] _unlitThemeRenderers;
        [SerializeField] private Text _layoutLabel;
        [SerializeField] private Outline _layoutOutline;
        [SerializeField] private SpriteRenderer _logo;
        /// <summary>
        /// Duration and direction data come in pairs, one pair for each zoom trigger the mediator
        /// handles.
        /// </summary>
        [SerializeField] private float _zoomOutFastDuration;
        [SerializeField] private CameraDirectionData _zoomOutFastDirectionData;
        [SerializeField] private float _zoomInSlowDuration;
        [SerializeField] private CameraDirectionData _zoomInSlowDirectionData;
        /// <summary>
        /// Passed unchanged to the camera shake signal on a shake trigger.
        /// </summary>
        [SerializeField] private CameraShakeData _cameraShakeData;

        #region ILayoutBox interface
        public Animator Animator {
            get {
                return _animator;
            }
        }

        public MeshRenderer[] UnlitThemeRenderers {
            get {
                return _unlitThemeRenderers;
            }
        }

        public Text LayoutLabel {
            get {
                return _layoutLabel;
            }
        }

        public Outline LayoutOutline {
            get {
                return _layoutOutline;
            }
        }

        public SpriteRenderer Logo {
            get {
                return _logo;
            }
        }

        /// <summary>
        /// Own GameObject, as in LayoutBox.
        /// </summary>
        public GameObject GameObject {
            get {
                return gameObject;
            }
        }
        #endregion

        /// <summary>
        /// Readonly and created with the view, so it exists before the mediator adds its listener.
        /// </summary>
        public readonly Signal<string> OnAnimationEventTriggeredSignal = new Signal<string>();

        public float ZoomOutFastDuration {
            get {
                return _zoomOutFastDuration;
            }
        }

        public CameraDirectionData ZoomOutFastDirectionData {
            get {
                return _zoomOutFastDirectionData;
            }
        }

        public float ZoomInSlowDuration {
            get {
                return _zoomInSlowDuration;
            }
        }

        public CameraDirectionData ZoomInSlowDirectionData {
            get {
                return _zoomInSlowDirectionData;
            }
        }

        public CameraShakeData CameraShakeData {
            get {
                return _cameraShakeData;
            }
        }

        /// <summary>
        /// Public with one string parameter, so a Unity animation event can call it; it only
        /// re-dispatches and leaves the meaning of the trigger to listeners.
        /// </summary>
        public void OnAnimationEventTriggered(string trigger) {
            OnAnimationEventTriggeredSignal.Dispatch(trigger);
        }
    }
}
