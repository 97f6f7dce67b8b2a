/*
 * Renders board shadows with an offscreen camera that draws tagged objects through a replacement
 * shader into a render texture. It then publishes that texture, the camera's world-to-clip matrix,
 * its clip planes and the profile tuning as global shader values for other materials to sample.
 * Start picks a shadow profile by render-texture format support and leaves the camera off.
 * RedrawShadows turns the camera on for a single frame, while StartRecording keeps it on until
 * StopRecording. Initialize decides per quality setting whether the paint texture is bound.
 */
using BoardKings.Services;
using BoardKings.Utils;
using strange.extensions.mediation.impl;
using System.Collections;
using UnityEngine;

namespace BoardKings.EffectCamera
{
    public class ShadowSystemView : View
    {
        [SerializeField] private Camera _cam;
        [SerializeField] private Shader _replacement;
        [SerializeField] private Transform _rotationPivot;
        [SerializeField] private Color _color;
        [Space]
        [SerializeField] private ShadowProperties _fallbackShadow;
        /// <summary>
        /// Tried in array order; the first entry whose Format the device supports becomes the
        /// runtime profile.
        /// </summary>
        [SerializeField] private ShadowProperties[] _hopefullShadows;
        [Space]
        [SerializeField] private bool _updateProperties;
        [SerializeField] private bool _useHopefullFormat;
        /// <summary>
        /// The side length in pixels of the square paint texture, read only when that texture is
        /// first created.
        /// </summary>
        [SerializeField] private int _paintTextureSize = 1024;
        [SerializeField] private int _paintTextureDepth = 8;

        private ShadowProperties _runtimeShadows;
        private bool _initialized;
        private bool _isRecording;

        private RenderTextureFormat _renderTextureFormat;
        private RenderTexture _shadowPaintTexture;

        public bool IsInitialized => _initialized;
        public bool IsRecording => _isRecording;

        private const string REPLACEMENT_TAG = "SHADOWS";
        private const string PROJECTION_MATRIX = "_ProjMatrix";
        private const string NEAR_CLIP = "_NearClip";
        private const string FAR_CLIP = "_FarClip";
        private const string BIASE = "_Bias";
        private const string SLIDE_MASK = "_SampleOutSize";
        private const string REDUSE_ARTIFACTS_POWER = "_ReduseArtifactsPow";
        private const string SMOOTH = "_Smooth";
        private const string STATIC_RT = "_RenderTexDepth";
        private const string SHADOW_COLOR = "_ColorShadow";

        protected override void Start()
        {
            base.Start();

            // Takes the first supported format and stops looking, so later entries are never
            // considered once one matches.
            for (int i = 0; i < _hopefullShadows.Length; i++)
            {
                if (SystemInfo.SupportsRenderTextureFormat(_hopefullShadows[i].Format))
                {
                    _runtimeShadows = _hopefullShadows[i];
                    _useHopefullFormat = true;
                    break;
                }
            }

            // If no entry matched and the serialized flag is still false, the fallback profile is
            // used.
            if (!_useHopefullFormat)
            {
                _runtimeShadows = _fallbackShadow;
            }

            // The profile's Rotation transform is copied once here; moving that transform
            // afterwards has no effect.
            _rotationPivot.rotation = _runtimeShadows.Rotation.rotation;
            _renderTextureFormat = _runtimeShadows.Format;

            // With this tag, Unity's replacement rendering draws only objects whose shaders carry
            // a matching tag, so untagged objects stay out of the paint texture.
            _cam.SetReplacementShader(_replacement, REPLACEMENT_TAG);
            InitializeShadowShader();

            // Shadow-reading shaders sample a plain white texture until InitializeShadows binds
            // the paint texture.
            Shader.SetGlobalTexture(STATIC_RT, Texture2D.whiteTexture);
            _cam.enabled = false;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (_shadowPaintTexture != null)
            {
                Destroy(_shadowPaintTexture);
                _shadowPaintTexture = null;
            }
        }

        public void RedrawShadows(QualitySettingType qualityType = QualitySettingType.Good)
        {
            _cam.enabled = true;
            if (!_initialized)
            {
                Initialize(qualityType);
            }

            // While recording, the camera is already kept on, so no turn-off is scheduled.
            if (!_isRecording)
            {
                StartCoroutine(TurnOffCoroutine());
            }
        }

        public void StartRecording()
        {
            _cam.enabled = true;
            _isRecording = true;

            // Cancels any pending TurnOffCoroutine, so an earlier one-off redraw cannot disable
            // the camera mid-recording.
            StopAllCoroutines();
        }

        public void StopRecording()
        {
            _cam.enabled = false;
            _isRecording = false;
        }

        public void SetNewColor(Color color)
        {
            _color = color;
            Shader.SetGlobalColor(SHADOW_COLOR, _color);
        }

        public void Initialize(QualitySettingType qualityType)
        {
            // Fast quality does not create the paint texture and binds the white one instead;
            // other settings create it and make it the camera target.
            if (qualityType == QualitySettingType.Fast)
            {
                InitializeNoShadows();
            }
            else
            {
                InitializeShadows();
            }

            _initialized = true;
        }

        private void InitializeNoShadows()
        {
            InitializeShadowShader();
            Shader.SetGlobalTexture(STATIC_RT, Texture2D.whiteTexture);
        }

        private void InitializeShadows()
        {
            InitializeShadowPaintTexture();

            _cam.targetTexture = _shadowPaintTexture;
            InitializeShadowShader();
            Shader.SetGlobalTexture(STATIC_RT, _shadowPaintTexture);
            Shader.SetGlobalColor(SHADOW_COLOR, _color);
        }

        private void InitializeShadowShader()
        {
            // Projection times world-to-camera gives the world-to-clip transform the shadow
            // shaders use. It is captured at call time, so it lags behind any camera move until
            // this runs again.
            Shader.SetGlobalMatrix(PROJECTION_MATRIX, _cam.projectionMatrix * _cam.worldToCameraMatrix);
            Shader.SetGlobalFloat(FAR_CLIP, _cam.farClipPlane);
            Shader.SetGlobalFloat(NEAR_CLIP, _cam.nearClipPlane);
            Shader.SetGlobalFloat(BIASE, _runtimeShadows.Biase);
            Shader.SetGlobalFloat(SLIDE_MASK, _runtimeShadows.SampleOutSize);
            Shader.SetGlobalFloat(SMOOTH, _runtimeShadows.Smooth);
            Shader.SetGlobalFloat(REDUSE_ARTIFACTS_POWER, _runtimeShadows.ReduceArtifacts);
        }

        private void InitializeShadowPaintTexture()
        {
            // Created once and reused across Initialize calls, then released in OnDestroy.
            if (_shadowPaintTexture == null)
            {
                _shadowPaintTexture = new RenderTexture(_paintTextureSize, _paintTextureSize, _paintTextureDepth, _renderTextureFormat);
                _shadowPaintTexture.Create();
            }
        }

        [System.Serializable]
        private class ShadowProperties
        {
            public RenderTextureFormat Format;

            /// <summary>
            /// Range limits only the inspector slider; values set from code are not clamped.
            /// </summary>
            [Range(0, 1)]
            public float Biase;
            [Range(0, 1)]
            public float SampleOutSize;
            [Range(0, 1)]
            public float ReduceArtifacts;
            [Range(0.5f, 0.999f)]
            public float Smooth;
            public Transform Rotation;
        }

        private IEnumerator TurnOffCoroutine()
        {
            // WaitForEndOfFrame resumes after the frame has rendered, so the camera draws that one
            // frame before being disabled.
            yield return new WaitForEndOfFrame();
            _cam.enabled = false;
        }
    }
}
