/*
 * Renders a 3D object into a sprite with a dedicated camera. CreateAvatar activates the object,
 * then scales it and places it at the pivot. It renders once into a reused RenderTexture and
 * copies the pixels into a new Texture2D wrapped as a Sprite. It then resets the scale, clears
 * render state and deactivates the object. The camera stays disabled between calls, so it renders
 * only on demand.
 */
using BoardKings.Building;
using UnityEngine;

namespace BoardKings.Utils.SpritePhotoBooth
{
    public class SpritePhotoBooth : MonoBehaviour
    {
        [SerializeField][Tooltip("Camera that is used to create the avatars")]
        private Camera _avatarCamera;
        [Tooltip("Pivot to place the object we photo at")]
        [SerializeField] private Transform _pivot;

        [SerializeField] private TextureFormat TextureFormat = TextureFormat.RGBAFloat;

        [SerializeField] private int _avatarBitDepth = 24;
        [SerializeField] private int _avatarWidth = 400;
        [SerializeField] private int _avatarHeight = 400;
        [SerializeField] private Vector3 _fitBounds = new Vector3(1, 2, 1);
        [SerializeField] [Range(0f, 1f)] private float _scalePowerSmoother = .5f;

        private RenderTexture _renderTexture;

        public Sprite CreateAvatar(Transform objectTransform)
        {
            objectTransform.gameObject.SafeSetActive(true);

            SetupOrientation(objectTransform);
            var result = TakePhoto();

            // Only scale is reset; the object keeps the pivot position and rotation set for the
            // photo.
            objectTransform.localScale = Vector3.one;
            Clean();
            objectTransform.gameObject.SafeSetActive(false);
            return result;
        }

        private void SetupOrientation(Transform objectTransform)
        {
            objectTransform.position = Vector3.zero;
            objectTransform.rotation = Quaternion.identity;

            // Bounds are read after resetting position and rotation but before scaling, so they
            // reflect the unscaled size.
            var bounds = objectTransform.GetBuildingBounds();
            var xScale = bounds.size.x / _fitBounds.x;
            var yScale = bounds.size.y / _fitBounds.y;
            var zScale = bounds.size.z / _fitBounds.z;
            // Both branches below give 1 / overallScale, and the exponent then softens it. Bounds
            // 2x4x1 against fit 1x2x1 give 2, so 0.5, which exponent 0.5 turns into about 0.707.
            // Half-size bounds give 2, then about 1.414. Exponent 0 keeps scale 1; exponent 1 fits
            // exactly.
            var overallScale = Mathf.Max(xScale, yScale, zScale);
            var objectScale = 1.0f;

            if (overallScale > 1.0f)
            {
                objectScale = 1.0f / overallScale;
            }
            else if (overallScale < 1.0f)
            {
                objectScale = 1.0f / overallScale;
            }

            objectScale = Mathf.Pow(objectScale, _scalePowerSmoother);
            objectTransform.localScale = new Vector3(objectScale, objectScale, objectScale);

            var offsetFromCenter = (objectTransform.position - bounds.center).z;
            // Since position was zeroed, offsetFromCenter is the negated z of the bounds center,
            // and it shifts the object along the pivot's forward axis.
            objectTransform.position = _pivot.position + (_pivot.forward * offsetFromCenter);
            objectTransform.rotation = _pivot.rotation;

            _avatarCamera.aspect = (float)_avatarWidth / (float)_avatarHeight;
        }

        private Sprite TakePhoto()
        {
            _avatarCamera.enabled = true;

            var rect = new Rect(0, 0, _avatarWidth, _avatarHeight);
            if (_renderTexture == null)
            {
                _renderTexture = new RenderTexture(_avatarWidth, _avatarHeight, _avatarBitDepth);
                _renderTexture.antiAliasing = 1;
                _renderTexture.useMipMap = false;
            }

            _avatarCamera.targetTexture = _renderTexture;
            _avatarCamera.Render();

            // Each call makes a new Texture2D that backs the returned sprite.
            Texture2D capture = new Texture2D(_avatarWidth, _avatarHeight, TextureFormat, false);

            // ReadPixels copies from the active RenderTexture, so it must be set before reading;
            // Apply uploads the copied pixels.
            RenderTexture.active = _renderTexture;
            capture.ReadPixels(rect, 0, 0);
            capture.Apply();

            // Vector2.down sets the pivot to (0, -1) in normalized sprite coordinates.
            return Sprite.Create(capture, rect, Vector2.down);
        }

        private void Clean()
        {
            RenderTexture.active = null;
            _avatarCamera.targetTexture = null;
            _renderTexture.Release();
            _avatarCamera.enabled = false;
        }

        private void Awake()
        {
            _avatarCamera.enabled = false;
        }
    }
}
