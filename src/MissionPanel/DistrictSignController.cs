/*
 * Drives one district sign. It shows the name, a done/total counter and district colors, raises
 * SignClickedEvent with the district when clicked, and animates selection. SetupDistrictInfo
 * copies values from a DistrictData and tints the listed images through a material owned by this
 * sign. Select and Deselect play the same clip forward or backward. Both rely on Start having
 * cached the clip's state; until then only an immediate Select has any effect.
 */
using BoardKings.Path.Data;
using BoardKings.Utils.Extensions;
using MideRel.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.MissionPanel
{
    public class DistrictSignController : MonoBehaviour
    {
        private const string SELECTION_ANIMATION_NAME = "DistrictSignSelected";
        private const string MISSIONS_DONE_FORMAT = "{0}/{1}";
        private const string DARK_COLOR_SHADER_NAME = "_BlackSwap";
        private const string LIGHT_COLOR_SHADER_NAME = "_WhiteSwap";

        [SerializeField]
        private Text _districtNameText;
        [SerializeField]
        private Text _missionsDoneText;
        [SerializeField]
        private Image[] _imagesToColor;
        [SerializeField]
        private Image _iconImage;

        [SerializeField]
        private Material _imagesColorMaterial;

        [SerializeField]
        private RectTransform _signTransform;
        [SerializeField]
        private Vector2 _sizeWhenSelected;
        [SerializeField]
        private UnityEngine.Animation _selectionAnimation;

        private Material _coloringMaterial;

        private DistrictType _districtType;

        /// <summary>
        /// Cached in Start; while it is null, animated Select and Deselect return without doing
        /// anything.
        /// </summary>
        private AnimationState _animationState;

        public event System.Action<DistrictType> SignClickedEvent;

        public DistrictType DistrictType
        {
            get
            {
                return _districtType;
            }
        }

        private void Start()
        {
            _animationState = _selectionAnimation[SELECTION_ANIMATION_NAME];
        }

        public void SetupIcon(Sprite iconSprite)
        {
            _iconImage.sprite = iconSprite;
        }

        public void SetupDistrictInfo(DistrictType districtType, DistrictData districtData)
        {
            _districtType = districtType;

            _districtNameText.text = districtData.DistrictName;
            _districtNameText.color = districtData.DarkColor;

            // DoneMissions is null when it has not been counted, and then the counter shows 0.
            int doneMissions = districtData.DoneMissions ?? 0;
            SetDoneMissions(doneMissions, districtData.TotalMissions);

            // The material is copied once per sign and reused on later setups, so setting district
            // colors never changes the shared _imagesColorMaterial or other signs.
            if (_coloringMaterial == null)
            {
                _coloringMaterial = new Material(_imagesColorMaterial);
            }
            _coloringMaterial.SetColor(DARK_COLOR_SHADER_NAME, districtData.DarkColor);
            _coloringMaterial.SetColor(LIGHT_COLOR_SHADER_NAME, districtData.LightColor);

            for (int i = 0; i < _imagesToColor.Length; i++)
            {
                _imagesToColor[i].material = _coloringMaterial;
            }
        }

        public void SetDoneMissions(int doneMissions, int totalMissions)
        {
            _missionsDoneText.text = string.Format(MISSIONS_DONE_FORMAT, doneMissions, totalMissions);
        }

        public void OnSignClicked()
        {
            SignClickedEvent.SafeInvoke(_districtType);
        }

        public void Select(bool immediate)
        {
            if (immediate)
            {
                // The immediate path jumps straight to the selected size without the animation,
                // and does not need the animation state.
                _signTransform.sizeDelta = _sizeWhenSelected;
                return;
            }

			if (_animationState == null) 
			{
				return;
			}

            _animationState.speed = 1f;
            _animationState.time = 0f;
            _selectionAnimation.SafePlayStop(true);
        }

        public void Deselect()
        {
			if (_animationState == null) 
			{
				return;
			}

            // Deselect runs the clip backwards from its end, mirroring Select, which runs forward
            // from 0.
            _animationState.speed = -1f;
            _animationState.time = _animationState.length;
            _selectionAnimation.SafePlayStop(true);
        }
    }
}
