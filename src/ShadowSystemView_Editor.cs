/*
 * Renders shadows in edit mode and at run time with a camera that draws the scene through a
 * replacement shader into a render texture. It publishes that texture, the camera's world-to-clip
 * matrix, its clip planes and tuning values as global shader properties. The camera stays disabled
 * except for the frame after each RedrawShadows call.
 */
using UnityEngine;
using System.Collections;

[ExecuteInEditMode]
public class ShadowSystemView_Editor : MonoBehaviour
{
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

    [SerializeField]
    private Camera _cam;
    [SerializeField]
    private RenderTexture _renderTexture;
    [SerializeField]
    private Shader _replacement;
    [SerializeField, Space]
    private Color _color;
    [SerializeField, Range(0.0f, 1.0f)]
    private float _biase;
    [SerializeField, Range(0.0f, 1.0f)]
    private float _smooth;
    [SerializeField, Range(0.0f, 1.0f)]
    private float _sampleOutSize;

    [Space, SerializeField]
    private bool _updateProperties;

    private bool _initialized;
    private bool _isRecording;

    private void Start()
    {
        _cam.SetReplacementShader(_replacement, REPLACEMENT_TAG);
        // Until the first redraw, the global depth texture is a white texture, so shaders using it
        // still have something to sample.
        Shader.SetGlobalTexture(STATIC_RT, Texture2D.whiteTexture);
        _cam.enabled = false;
    }

    private void Update()
    {
        // While the inspector flag is on, properties are re-applied and the shadows redrawn every
        // frame.
        if(_updateProperties)
        {
            _initialized = false;
            RedrawShadows();
        }
    }

    public void RedrawShadows()
    {
        _cam.enabled = true;

        if(!_initialized)
        {
            Initialize();
        }
        if(!_isRecording)
        {
            StartCoroutine(TurnOffCoroutine());
        }
    }

    public void Initialize()
    {
        _cam.targetTexture = _renderTexture;
        // Projection times view matrix maps world positions into the shadow camera's clip space.
        Shader.SetGlobalMatrix(PROJECTION_MATRIX, _cam.projectionMatrix * _cam.worldToCameraMatrix);
        Shader.SetGlobalFloat(FAR_CLIP, _cam.farClipPlane);
        Shader.SetGlobalFloat(NEAR_CLIP, _cam.nearClipPlane);
        Shader.SetGlobalFloat(BIASE, _biase);
        Shader.SetGlobalFloat(SMOOTH, _smooth);
        Shader.SetGlobalFloat(SLIDE_MASK, _sampleOutSize);
        Shader.SetGlobalTexture(STATIC_RT, _renderTexture);
        Shader.SetGlobalColor(SHADOW_COLOR, _color);
        _initialized = true;
    }

    IEnumerator TurnOffCoroutine()
    {
        // Waiting until the end of the frame lets the enabled camera render once before it is
        // turned off.
        yield return new WaitForEndOfFrame();
        _cam.enabled = false;
    }

    /// <summary>
    /// Only stores the color; it reaches the shader the next time Initialize runs.
    /// </summary>
    public void SetColor(Color color)
    {
        _color = color;
    }

}
