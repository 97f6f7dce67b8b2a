/*
 * Drives the mission panel's district view: district signs, the scrollable district content and
 * the mayor section. Initialize must run first. It stores the delegate, pairs each sign with a
 * district by index, and picks the first district with unfinished missions as the starting
 * selection. It then hands that district to the content controller and sizes the backgrounds to
 * the district content. After that, focus changes reported by the content controller move the sign
 * highlight and are re-dispatched through OnDistrictSelected. Sign clicks travel the other way,
 * into the content controller. Open and Close only turn panel context into signals, while Show and
 * Hide activate the object and run the tweener.
 */
using BoardKings.MissionPanel.Mayor;
using BoardKings.MissionPanel.Signals;
using BoardKings.Path.Data;
using BoardKings.Utils.Animation;
using BoardKings.Utils;
using RSG;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using UnityEngine;
using Utils.GUI;

namespace BoardKings.MissionPanel
{
    public class MissionPanelView : View, IScreenUIAdjustable, BoardKings.Utils.GUI.IUIPanel
    {
        #region public properties
        /// <summary>
        /// Carries the bool unboxed from the context passed to Open.
        /// </summary>
        public readonly Signal<bool> OnOpenRequestedSignal = new Signal<bool>();
        public readonly Signal<MissionPanelCloseContext> OnCloseRequestedSignal = new Signal<MissionPanelCloseContext>();
        public readonly Signal<DistrictType> OnDistrictSelected = new Signal<DistrictType>();
        #endregion

        #region private fields
        /// <summary>
        /// Source of FocusedItemChanged, which is the only path that changes the selected sign
        /// after Initialize.
        /// </summary>
        [SerializeField] private MissionDistrictsScrollContentController _contentController;

        [SerializeField] private RectTransform _districtSignsHolder;
        /// <summary>
        /// Paired by index with the districtTypes given to Initialize; a sign whose index has no
        /// district type or no district data gets no icon, info or click handler.
        /// </summary>
        [SerializeField] private DistrictSignController[] _districtSigns;
        
        [SerializeField] private PanelSimpleShowHideTweener _panelStateTweener;

        [SerializeField] private Sprite _townhallDistrictIcon;
        [SerializeField] private Sprite _policeDistrictIcon;
        [SerializeField] private Sprite _piggyDistrictIcon;
        [SerializeField] private Sprite _trainDistrictIcon;

        [SerializeField] private MissionPanelMayorController _mayorController;

        /// <summary>
        /// Added on top of the scaled district height when the content backgrounds are resized.
        /// </summary>
        [SerializeField] private float _bottomBarOffset;
        [SerializeField] private RectTransform _topBarBackground;
        [SerializeField] private RectTransform _mainContentBarBackground;
        [SerializeField] private RectTransform _contentHolder;

        private IMissionPanelDelegate _missionPanelDelegate;
        /// <summary>
        /// District whose sign is currently selected; it must be kept in step so the previous sign
        /// can be deselected when focus moves.
        /// </summary>
        private DistrictType _selectedDistrict;
        /// <summary>
        /// Zero means the background's authored size has not been captured yet.
        /// </summary>
        private Vector2 _originalBackgroundSize = Vector2.zero;
        #endregion

        #region public methods
        /// <summary>
        /// The context must be a boxed bool, because the cast unboxes it directly.
        /// </summary>
        public void Open(object context)
        {
            OnOpenRequestedSignal.Dispatch((bool)context);
        }

        public void Close(object context)
        {
            // A null context is ignored, so no close signal is dispatched.
            if (context == null)
                return;

            OnCloseRequestedSignal.Dispatch(context as MissionPanelCloseContext);
        }

        /// <summary>
        /// The order matters here: the delegate is stored before anything else so RefreshSigns can
        /// use it later, and the starting district is chosen before the content controller is
        /// initialized with it.
        /// </summary>
        public void Initialize(DistrictType[] districtTypes, IMissionPanelDelegate missionPanelDelegate, ICanvasScreenManager canvasScreenManager)
        {
            _missionPanelDelegate = missionPanelDelegate;


            _selectedDistrict = InitializeDistricts(districtTypes, missionPanelDelegate);
            _contentController.Initialize(districtTypes, missionPanelDelegate, _selectedDistrict);
            _contentController.AdjustUIToScreenSize(canvasScreenManager);
            _contentController.FocusedItemChanged.AddListener(OnFocusedItemChanged);

            // Select district sign for selected district type
            SelectDistrictSign(_selectedDistrict, true);
            // Runs after the content controller is initialized and adjusted, because it reads the
            // controller's DistrictScreenSize.
            AdjustContentHoldersByContent(_contentController.DistrictScreenSize, canvasScreenManager);

            _mayorController.Initialize(missionPanelDelegate);
        }

        /// <summary>
        /// With immediate set, the object is only activated; this relies on HidePanel having
        /// snapped the tweener to its shown pose.
        /// </summary>
        public IPromise Show(bool immediate)
        {
            GameObjectUtils.SafeSetActive(gameObject, true);

            if (immediate)
                return Promise.Resolved();

            return AnimatedShowHidePanel(true);
        }

        public IPromise Hide(bool immediate)
        {
            if (immediate)
            {
                HidePanel();
                return Promise.Resolved();
            }
            else
            {
                // Finally runs HidePanel whether the hide tween resolves or rejects, so the object
                // is deactivated either way.
                return AnimatedShowHidePanel(false).Finally(HidePanel);
            }
        }

        public void RefreshDistricts()
        {
            _contentController.Refresh();
            RefreshSigns();
        }

        public void ShowHideMayor(bool show)
        {
            GameObjectUtils.SafeSetActive(_mayorController.gameObject, show);
        }

        public void SetMayorSprite(Sprite mayorSprite)
        {
            _mayorController.SetMayorSprite(mayorSprite);
        }

        public void RefreshMayorQuest()
        {
            _mayorController.Refresh();
        }

        public void FocusOnDistrict(DistrictType selectedDistrictType)
        {
            _contentController.SelectDistrict(selectedDistrictType, true);
        }
        #endregion

        #region IScreenUIAdjustable interface methods
        /// <summary>
        /// Scales by the reciprocal of the golden aspect ratio, so a ratio of 1.25 gives 0.8. The
        /// top bar background is scaled on Y only, so it keeps its full width.
        /// </summary>
        public void AdjustUIToScreenSize(ICanvasScreenManager canvasScreenManager)
        {
            float scale = 1f / canvasScreenManager.GoldenAspectRatio;
            Vector3 scaleVector = new Vector3(scale, scale, 1f);
            _districtSignsHolder.localScale = scaleVector;
            _mayorController.transform.localScale = scaleVector;
            _topBarBackground.transform.localScale = new Vector3(1f, scale, 1f);
        }
        #endregion

        #region private methods
        private void AdjustContentHoldersByContent(Vector2 districtScreenSize, ICanvasScreenManager canvasScreenManager)
        {
            float inverseRatio = 1f / canvasScreenManager.GoldenAspectRatio;
            // The authored size is captured only once, so later calls keep the original width
            // instead of a width that was already resized.
            if (_originalBackgroundSize == Vector2.zero)
            {
                _originalBackgroundSize = _mainContentBarBackground.sizeDelta;
            }

            // The width stays as authored and the height follows the content. For example, a
            // district height of 1000 with a ratio of 1.25 gives 800, and a 50 offset makes it
            // 850.
            var contentSize = new Vector2(_originalBackgroundSize.x, districtScreenSize.y * inverseRatio + _bottomBarOffset);
            _mainContentBarBackground.sizeDelta = contentSize;
            _contentHolder.sizeDelta = contentSize;

            // Called after both holders are resized, so the scroller fits the new size.
            _contentController.AdjustContentToScroller();
        }

        //Events
        private void OnFocusedItemChanged(DistrictType selectedDistrictType)
        {
            // Deselecting uses the old value of _selectedDistrict, so the field is updated only
            // after the new sign is selected and the selection is dispatched.
            DeselectDistrictSign(_selectedDistrict);
            SelectDistrictSign(selectedDistrictType, false);
            OnDistrictSelected.Dispatch(selectedDistrictType);
            _selectedDistrict = selectedDistrictType;
        }

        //Districts and signs initialization
        private DistrictType InitializeDistricts(DistrictType[] districtTypes, IMissionPanelDelegate missionPanelDelegate)
        {
            // Stays Empty when no paired district has unfinished missions.
            DistrictType firstActiveDistrict = DistrictType.Empty;

            for (int i = 0; i < _districtSigns.Length; i++)
            {
                // Signs beyond the length of districtTypes are skipped, and district types beyond
                // the number of signs are never read.
                if (districtTypes.Length <= i) continue;

                DistrictType districtType = districtTypes[i];
                DistrictData districtData = missionPanelDelegate.GetDistrictData(districtType);

                if (districtData == null) continue;

                DistrictSignController districtSignController = _districtSigns[i];
                districtSignController.SetupIcon(GetDistrictSignIcon(districtType));
                districtSignController.SetupDistrictInfo(districtType, districtData);

                districtSignController.SignClickedEvent += OnSignClicked;

                // The is-int test passes only when DoneMissions has a value. For example, TownHall
                // at 5 of 5 followed by Police at 2 of 6 makes Police the starting district.
                if (firstActiveDistrict == DistrictType.Empty && districtData.DoneMissions is int &&
                    districtData.DoneMissions < districtData.TotalMissions)
                {
                    firstActiveDistrict = districtType;
                }
            }

            return firstActiveDistrict;
        }

        #region Signs
        private void RefreshSigns()
        {
            if (_missionPanelDelegate == null) return;

            for (int i = 0; i < _districtSigns.Length; i++)
            {
                DistrictSignController signController = _districtSigns[i];

                DistrictType districtType = signController.DistrictType;
                if (districtType == DistrictType.Empty) continue;

                DistrictData districtData = _missionPanelDelegate.GetDistrictData(districtType);
                if (districtData == null) continue;

                // A missing done count is shown as zero.
                int varDoneMissions = districtData.DoneMissions != null ? (int)districtData.DoneMissions : 0;
                signController.SetDoneMissions(varDoneMissions, districtData.TotalMissions);
            }
        }

        private void DeselectDistrictSign(DistrictType selectedDistrict)
        {
            var signController = GetDistrictSign(selectedDistrict);
            if (signController == null)
                return;

            signController.Deselect();
        }

        private void SelectDistrictSign(DistrictType selectedDistrict, bool immediate)
        {
            var signController = GetDistrictSign(selectedDistrict);
            if (signController == null)
                return;

            signController.Select(immediate);
        }

        /// <summary>
        /// Linear search that returns the first sign with a matching type, or null; both callers
        /// then do nothing.
        /// </summary>
        private DistrictSignController GetDistrictSign(DistrictType selectedDistrictType)
        {
            for (int i = 0; i < _districtSigns.Length; i++)
            {
                DistrictSignController signController = _districtSigns[i];
                if (signController.DistrictType == selectedDistrictType)
                {
                    return signController;
                }
            }

            return null;
        }

        private void OnSignClicked(DistrictType districtType)
        {
            // Clicks go to the content controller, which then reports the focus change back
            // through OnFocusedItemChanged.
            _contentController.SelectDistrict(districtType, false);
        }

        #endregion

        private Sprite GetDistrictSignIcon(DistrictType districtType)
        {
           switch (districtType)
            {
                case DistrictType.TownHall:
                    return _townhallDistrictIcon;
                case DistrictType.Police:
                    return _policeDistrictIcon;
                case DistrictType.Piggy:
                    return _piggyDistrictIcon;
                case DistrictType.Train:
                    return _trainDistrictIcon;
                default:
                    return null;
            }
        }

        private void HidePanel()
        {
            // Snapping to the shown pose before deactivating lets an immediate Show display the
            // panel in place, with no animation.
            SnapToShowHidePosition(true);
            GameObjectUtils.SafeSetActive(gameObject, false);
        }

        private IPromise AnimatedShowHidePanel(bool show)
        {
            return _panelStateTweener.AnimateShowHidePanel(show);
        }

        private void SnapToShowHidePosition(bool show)
        {
            _panelStateTweener.SnapToShowHidePosition(show);
        }

        /// <summary>
        /// Detaches from the content controller and from every sign, so no callbacks reach this
        /// destroyed view.
        /// </summary>
        protected override void OnDestroy()
        {
            _contentController.RemoveListeners();

            for (int i = 0; i < _districtSigns.Length; i++)
            {
                _districtSigns[i].SignClickedEvent -= OnSignClicked;
            }
            
            base.OnDestroy();
        }

        #endregion
    }

    
}
