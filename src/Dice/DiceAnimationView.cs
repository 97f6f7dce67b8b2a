/*
 * Plays pre-recorded dice-roll animations so the dice land showing given results, and reports the
 * landing through a promise. Recordings are JSON text assets read at Awake, and override data can
 * replace them. ThrowDice picks a recording that fits the die count and sizes the pooled die list.
 * It gives each die its per-index controller, rotates its pivot so the recorded face becomes the
 * requested one, and applies effects and skin. It may then skip frames where no die is on screen.
 * Update counts down, reports progress and dispatches land positions. Initialize must run before
 * ThrowDice.
 */
using BoardKings.Multipliers;
using BoardKings.MultiplierEffects;
using BoardKings.Themes.Data;
using BoardKings.Utils;
using MideRel.Extensions;
using MideRel.Logs;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using strange.extensions.promise.api;
using strange.extensions.promise.impl;
using UnityEngine;

namespace BoardKings.Dice
{
    public class DiceAnimationView : strange.extensions.mediation.impl.View
    {
        /// <summary>
        /// Resources folder prefix for both the recording JSON files and, in CacheControllers,
        /// their animator controllers.
        /// </summary>
        private const string DEFAULT_RECORDING_PATH = "Recorded Animations/";
        /// <summary>
        /// Fast-forwarding stops once the remaining animation time reaches this floor, even if no
        /// die has become visible.
        /// </summary>
        private const float MIN_DICE_ANIMATION_TIME = 1f;
        /// <summary>
        /// Lower bound for _fastForwardStep, enforced both by the inspector Range and by the clamp
        /// in FastForwardDiceAnimations.
        /// </summary>
        private const float MIN_FAST_FORWARD_STEP = 0.0166667f;
        /// <summary>
        /// All DiceFxPowerType values, read once; GetPowerForMultiplier scans them as ints to find
        /// the strongest power not above the multiplier.
        /// </summary>
        private static readonly Array PowerArray = Enum.GetValues(typeof(DiceFxPowerType));

        /// <summary>
        /// Used as each animator's speed and to turn recorded clip time into real seconds; for
        /// example a 3 s recording at 1.5 lasts 2 s.
        /// </summary>
        [SerializeField] private float _diceAnimationSpeedMultiplier = 1f;
        [SerializeField] private bool _shouldFastForward = true;

        [Tooltip("At which step value to fast forward the dice animation")]
        [SerializeField, Range(MIN_FAST_FORWARD_STEP, 0.5f)] private float _fastForwardStep = 0.05f;

        [SerializeField] private DieView _diePrefab;
        [SerializeField] private Material _defaultDiceMaterial;
        /// <summary>
        /// Used as half-extents of the box tested against the camera frustum, so the default 1.5
        /// gives a 3-unit cube around each die position.
        /// </summary>
        [SerializeField] private Vector3 _simulatedDieBounds = new Vector3(1.5f, 1.5f, 1.5f);
        [SerializeField] private Transform _diceContainer;
        [SerializeField] private SO_MultipliersFxData _multipliersFxData;

        /// <summary>
        /// Seconds left before the current roll is reported as landed; Update polls only while this
        /// is positive.
        /// </summary>
        private float _diceRollTimeout;
        /// <summary>
        /// Total real length of the current roll, kept so progress can be computed as elapsed over
        /// total.
        /// </summary>
        private float _diceRollDuration;
        private IDiceSkinAssets _currentDiceSkin;
        private DiceSkinAssets _defaultSkin;
        /// <summary>
        /// Pending result of the latest ThrowDice; cleared after dispatch, and replaced without
        /// being dispatched if another throw starts first.
        /// </summary>
        private Promise<DiceLandData> _diceRollAnimationPromise;
        private IJellyLogger _logger;
        private FastPool _dicePool;
        private Camera _mainCamera;

        /// <summary>
        /// Recordings loaded from Resources at Awake, used whenever there are no override
        /// recordings.
        /// </summary>
        private readonly List<RecordedAnimationData> _defaultAnimationData = new List<RecordedAnimationData>();
        /// <summary>
        /// Filled by OverrideAnimationRecordings; when non-empty it replaces the defaults for every
        /// throw.
        /// </summary>
        private readonly List<RecordedAnimationData> _overrideAnimationData = new List<RecordedAnimationData>();

        /// <summary>
        /// Animator controllers keyed by recording name; entry i of a list drives die i.
        /// </summary>
        private Dictionary<string, List<RuntimeAnimatorController>> _controllerCache = new Dictionary<string, List<RuntimeAnimatorController>>();
        /// <summary>
        /// Effect parameters per power type; it must hold a None entry, because GetPowerByType
        /// falls back to it.
        /// </summary>
        private Dictionary<DiceFxPowerType, DiceFxParametersPerPower> _fxDictionary = new Dictionary<DiceFxPowerType, DiceFxParametersPerPower>();
        /// <summary>
        /// Pooled dice in use; CreateDice resizes it to each throw's die count and returns this
        /// same list instance to callers.
        /// </summary>
        private List<DieView> _availableDice = new List<DieView>();

        // Used to know which set of animations to load during gameplay
        private List<RecordedAnimationData> AnimationRecordings
        {
            // If every override entry failed to load, the override list stays empty and the
            // defaults are used.
            get { return _overrideAnimationData.IsNullOrEmpty() ? _defaultAnimationData : _overrideAnimationData; }
        }

        protected override void Awake()
        {
            base.Awake();

            // Loading the defaults also clears any overrides and cached controllers.
            SetupDefaultAnimationRecordings();
            // The default skin wraps the inspector material so SetDefaultSkin can restore it
            // later.
            _defaultSkin = new DiceSkinAssets {DiceSkinMap = _defaultDiceMaterial};
            ApplyDiceSkin(_defaultSkin);
        }

        private void Update()
        {
            if (_diceRollTimeout > 0f)
            {
                UpdateDiceRollTimeout();
            }
        }

        public void Initialize(IJellyLogger logger, Camera mainCamera)
        {
            _logger = logger;
            _mainCamera = mainCamera;

            _dicePool = FastPoolManager.CreatePoolC(_diePrefab);

            _dicePool.NotificationType = PoolItemNotificationType.None;
            _dicePool.ParentOnCache = true;

            // Clearing first lets Initialize run again; when the asset lists a power type twice,
            // the first entry wins.
            _fxDictionary.Clear();
            foreach (var item in _multipliersFxData.FxDiceParameters)
            {
                if (!_fxDictionary.ContainsKey(item.PowType))
                {
                    _fxDictionary.Add(item.PowType, item);
                }
            }
        }


        public void OverrideAnimationRecordings(DiceAnimationData[] overridingData)
        {
            // Null or empty input drops all overrides, so the default recordings and the
            // controllers loaded from Resources are used again.
            if (overridingData.IsNullOrEmpty())
            {
                ResetOverridingParameters();
                return;
            }

            // Only the recording list is cleared here; controllers cached under earlier names
            // remain until a reset.
            _overrideAnimationData.Clear();
            foreach (DiceAnimationData animData in overridingData)
            {
                if (animData == null)
                {
                    continue;
                }
                RecordedAnimationData data = ReadRecordData(animData.DiceRecordingFile);
                if (data == null)
                {
                    continue;
                }
                _overrideAnimationData.Add(data);
                // Controllers supplied with the data are cached under the recording's name; if
                // none are given, GetDiceController later loads them from Resources by path.
                CacheControllers(data, animData.DiceControllers);
            }
        }

        /// <summary>
        /// Starts a roll that shows results, one face value per die, and returns the landing
        /// promise together with the live die list. SetupDice returns clip time, so dividing by the
        /// speed multiplier gives real seconds for Update to count down.
        /// </summary>
        public KeyValuePair<Promise<DiceLandData>, List<DieView>> ThrowDice(IList<byte> results, MultiplierSetting multiplierSetting)
        {
            RecordedAnimationData requestedAnimation = ChooseRandomAnimation(results.Count);
            _diceRollAnimationPromise = new Promise<DiceLandData>();

            List<DieView> usedDice = CreateDice(requestedAnimation, results.Count);
            // Every die is deactivated so that SetupDice reactivates each one just before
            // configuring its animator.
            HideAllDice();
            var duration = SetupDice(results, requestedAnimation, multiplierSetting);

            float animationDuration = duration / _diceAnimationSpeedMultiplier;

            _diceRollDuration = _diceRollTimeout = animationDuration;

            return new KeyValuePair<Promise<DiceLandData>, List<DieView>>(_diceRollAnimationPromise, usedDice);
        }

        private void SetupDefaultAnimationRecordings()
        {
            ResetOverridingParameters();
            // Every TextAsset under the Resources folder is treated as a recording JSON.
            TextAsset[] loadedAnimations = Resources.LoadAll<TextAsset>(DEFAULT_RECORDING_PATH);
            SetupAnimationsBank(loadedAnimations, _defaultAnimationData);
        }

        private void ResetOverridingParameters()
        {
            _controllerCache.Clear();
            _overrideAnimationData.Clear();
        }

        private void SetupAnimationsBank(IEnumerable<TextAsset> animationsData, List<RecordedAnimationData> toPopulateList)
        {
            toPopulateList.Clear();
            foreach (TextAsset anim in animationsData)
            {
                toPopulateList.Add(ReadRecordData(anim));
            }
        }

        private RecordedAnimationData ReadRecordData(TextAsset file)
        {
            if (file == null)
            {
                return null;
            }
            return JsonConvert.DeserializeObject<RecordedAnimationData>(file.text);
        }

        /// <summary>
        /// Picks uniformly among usable recordings. For more than two dice it accepts any recording
        /// with at least that many dice; for one or two dice it accepts only two-dice recordings.
        /// For example, 3 dice accept 3- or 4-dice recordings, and 1 die uses a 2-dice recording.
        /// </summary>
        private RecordedAnimationData ChooseRandomAnimation(int amountOfDiceRequested)
        {
            List<RecordedAnimationData> fittingRecordings = new List<RecordedAnimationData>();
            foreach (RecordedAnimationData recData in AnimationRecordings)
            {
                if (amountOfDiceRequested > 2 && recData.RecordedDiceCount >= amountOfDiceRequested)
                {
                    fittingRecordings.Add(recData);
                }
                else if (amountOfDiceRequested <= 2 && recData.RecordedDiceCount == 2)
                {
                    fittingRecordings.Add(recData);
                }
            }
            // Random.Range with int bounds excludes the upper bound, so every list index can be
            // chosen.
            return fittingRecordings[UnityEngine.Random.Range(0, fittingRecordings.Count)];
        }

        /// <summary>
        /// Takes dice from the pool or returns the surplus so that exactly numDice remain; for
        /// example, with 4 held and 2 requested, indices 3 then 2 are returned.
        /// </summary>
        private List<DieView> CreateDice(RecordedAnimationData data, int numDice)
        {
            for (int i = _availableDice.Count; i < numDice; ++i)
            {
                var dieInstance = _dicePool.FastInstantiate<DieView>(_diceContainer);
                _availableDice.Add(dieInstance);
            }
            for (int i = _availableDice.Count; i > numDice; --i)
            {
                _dicePool.FastDestroy<DieView>(_availableDice[i - 1]);
                _availableDice.RemoveAt(i - 1);
            }
            return _availableDice;
        }

        public void HideAllDice()
        {
            for (int i = 0; i < _availableDice.Count; i++)
            {
                _availableDice[i].gameObject.SafeSetActive(false);
            }
        }

        /// <summary>
        /// Configures each die and returns the clip time still to play, shortened by
        /// fast-forwarding when that is enabled.
        /// </summary>
        private float SetupDice(IList<byte> results, RecordedAnimationData data, MultiplierSetting multiplierSetting)
        {
            for (int i = 0; i < results.Count && i < _availableDice.Count; ++i)
            {
                var currDie = _availableDice[i];
                currDie.gameObject.SafeSetActive(true);

                Animator animator = currDie.Animator;
                // Controller i belongs to die i of the recording; if there is none, the die gets
                // null.
                animator.runtimeAnimatorController = GetDiceController(data, i);
                // Rebind, a restart at normalized time 0 and a zero-length update put the die at
                // the first frame at once, so its transform is current before the face offset and
                // the visibility test.
                animator.Rebind();
                animator.speed = _diceAnimationSpeedMultiplier;

                animator.Play(string.Empty, -1, 0f);
                animator.Update(0f);

                // The recording's landing face for die i is rotated into the requested result.
                DiceAnimationView.SetupFaceOffset(currDie, data.animationFaceResult[i], results[i]);

                currDie.SetPower(GetPowerForMultiplier(multiplierSetting));
                currDie.ApplyCurrentThemeToDice(_currentDiceSkin);
            }
            // The container pose comes from the recording and must be set before fast-forwarding,
            // which tests die world positions.
            _diceContainer.transform.localRotation = data.recordingCameraRotation;
            _diceContainer.transform.localPosition = data.recordingCameraPosition;

            if (_shouldFastForward)
            {
                float fowardedTime = FastForwardDiceAnimations(data.animationDuration);
                return fowardedTime;
            }
            return data.animationDuration;
        }

        /// <summary>
        /// Advances every animator step by step while no die's box is inside the camera frustum,
        /// and stops when a die is visible or the remaining time falls to MIN_DICE_ANIMATION_TIME.
        /// Each step subtracts step times speed, which is how far Animator.Update moves at that
        /// speed. For example, with 4 s left, a step of 0.05, speed 1 and no die ever visible, it
        /// runs about 60 steps and returns about 1.
        /// </summary>
        private float FastForwardDiceAnimations(float originalAnimationDuration)
        {
            var frustumPlanes = GeometryUtility.CalculateFrustumPlanes(_mainCamera);
            var diceBounds = new Bounds[_availableDice.Count];

            float returnTime = originalAnimationDuration;
            bool isDieVisible = false;

            // Clamped at run time as well, so values set outside the inspector range stay in
            // bounds.
            _fastForwardStep = Mathf.Clamp(_fastForwardStep, MIN_FAST_FORWARD_STEP, 0.5f);

            while (!isDieVisible && returnTime > MIN_DICE_ANIMATION_TIME)
            {
                for (int i = 0; i < _availableDice.Count; ++i)
                {
                    diceBounds[i].center = _availableDice[i].transform.position;
                    diceBounds[i].extents = _simulatedDieBounds;
                    // The first visible die ends the check for this step.
                    isDieVisible = GeometryUtility.TestPlanesAABB(frustumPlanes, diceBounds[i]);
                    if (isDieVisible)
                    {
                        break;
                    }
                }
                if (!isDieVisible)
                {
                    for (int i = 0; i < _availableDice.Count; ++i)
                    {
                        _availableDice[i].Animator.Update(_fastForwardStep);
                    }
                    returnTime -= _fastForwardStep * _diceAnimationSpeedMultiplier;
                }
            }
            return returnTime;
        }

        /// <summary>
        /// Returns the cached controller for the die index and loads the recording's controllers
        /// from Resources on first use.
        /// </summary>
        private RuntimeAnimatorController GetDiceController(RecordedAnimationData data, int diceIndex)
        {
            List<RuntimeAnimatorController> controllersList = null;
            if (!_controllerCache.TryGetValue(data.animationName, out controllersList))
            {
                CacheControllers(data);
                controllersList = _controllerCache[data.animationName];
            }
            if (controllersList.Count > diceIndex)
            {
                return controllersList[diceIndex];
            }
            return null;
        }

        private void CacheControllers(RecordedAnimationData data)
        {
            List<RuntimeAnimatorController> controllersPath = new List<RuntimeAnimatorController>();
            for (int currControllerIndex = 0; currControllerIndex < data.animationControllerPath.Length; currControllerIndex++)
            {
                // For example, an entry "Roll.controller" becomes "Recorded Animations/Roll",
                // because Resources paths take no extension.
                string controllerPath = DEFAULT_RECORDING_PATH + data.animationControllerPath[currControllerIndex].Replace(".controller", string.Empty);
                var controller = Resources.Load(controllerPath) as RuntimeAnimatorController;
                // Null results from missing or non-controller assets are still added, so list
                // positions keep matching die indices.
                controllersPath.Add(controller);
            }
            CacheControllers(data, controllersPath);
        }

        private void CacheControllers(RecordedAnimationData data, List<RuntimeAnimatorController> controllers)
        {
            // An empty controller list leaves any earlier cache entry for this name untouched.
            if (data == null || controllers.IsNullOrEmpty())
            {
                return;
            }
            _controllerCache[data.animationName] = controllers;
        }

        /// <summary>
        /// Counts down in real time and reports progress as elapsed over total; for example, a 2 s
        /// total with 1.5 s left gives 0.25. The duration is positive here because Update calls
        /// this only while the timeout, which starts equal to it, is positive. The last frame can
        /// overshoot zero, so the final progress can be slightly above 1.
        /// </summary>
        private void UpdateDiceRollTimeout()
        {
            if (_diceRollAnimationPromise == null)
            {
                return;
            }

            _diceRollTimeout -= Time.deltaTime;

            float progress = (_diceRollDuration - _diceRollTimeout) / _diceRollDuration;

            _diceRollAnimationPromise.ReportProgress(progress);

            if (_diceRollTimeout <= 0f)
            {
                // Land positions are the dice world positions at the end, in die order.
                List<Vector3> landPositions = new List<Vector3>();
                for (int i = 0; i < _availableDice.Count; ++i)
                {
                    Transform dieTransform = _availableDice[i].transform;
                    landPositions.Add(dieTransform.position);
                }
                DiceLandData result = new DiceLandData { LandPositions = landPositions };
                _diceRollAnimationPromise.Dispatch(result);
                // Clearing the promise stops progress reports until the next throw.
                _diceRollAnimationPromise = null;
            }
        }

        /// <summary>
        /// Applies the reversed offset of the recorded face and then the offset of the wanted face;
        /// for example, recorded 3 and wanted 5 give Euler(-face3) * Euler(face5).
        /// </summary>
        public static void SetupFaceOffset(DieView currDie, int oldDieFace, int newDieFace)
        {
            DieFaceMapper mapper = currDie.DieFaceMapper;
            //find hidden face
            Quaternion offSet = mapper.GetFaceOffset(oldDieFace, true);
            offSet *= mapper.GetFaceOffset(newDieFace);
            //all hidden faces are correct in animation. we need to rotate dice to show up face,
            currDie.RotationPivot.localRotation = offSet;
        }

        /// <summary>
        /// Stores the skin and pushes it to the current dice. An invalid skin falls back to the
        /// default, which re-enters this method once; if the default is also invalid, only the
        /// error is logged.
        /// </summary>
        public void ApplyDiceSkin(IDiceSkinAssets diceSkin)
        {
            if (diceSkin == null || diceSkin.DiceSkinMap == null)
            {
                SetDefaultSkin();
                _logger.Log("Attempt to apply corrupted or null skin to dice, reverting to DEFAULT", LogLevelType.Error);
                return;
            }

            _currentDiceSkin = diceSkin;
            ApplyCurrentThemeToDice();
        }

        private void ApplyCurrentThemeToDice()
        {
            for (int i = 0; i < _availableDice.Count; i++)
            {
                // Each die skips a skin instance it already shows.
                _availableDice[i].ApplyCurrentThemeToDice(_currentDiceSkin);
            }
        }

        public void SetDefaultSkin()
        {
            if (_defaultSkin == null || _defaultSkin.DiceSkinMap == null)
            {
                return;
            }

            ApplyDiceSkin(_defaultSkin);
        }

        /// <summary>
        /// Maps a multiplier to effect parameters: 1 means None, and any other value selects the
        /// largest power value not above it. With enum values 2, 5 and 10, a multiplier of 7
        /// selects 5. If no positive value fits, 0 is used, and GetPowerByType falls back to None
        /// when 0 has no entry.
        /// </summary>
        private DiceFxParametersPerPower GetPowerForMultiplier(MultiplierSetting multiplierSetting)
        {
            int targetMultiplier = multiplierSetting.Multiplier;

            if (targetMultiplier == 1)
            {
                return GetPowerByType(DiceFxPowerType.None);
            }

            int fxPowerType = 0;

            foreach (int pow in PowerArray)
            {
                if (pow <= targetMultiplier && pow > fxPowerType)
                {
                    fxPowerType = pow;
                }
            }

            DiceFxParametersPerPower parameters = GetPowerByType((DiceFxPowerType)fxPowerType);

            // A colour string recolours the trail with the parsed RGB while keeping the alpha of
            // the trail particles' start colour.
            if (!string.IsNullOrEmpty(multiplierSetting.Color))
            {
                Color outColor;
                ColorUtility.TryParseHtmlString(multiplierSetting.Color, out outColor);
                parameters.Trail.MainColor = new Color(outColor.r, outColor.g, outColor.b, parameters.TrailParticals.StartColor.a);
            }

            return parameters;
        }

        /// <summary>
        /// Power types with no entry resolve to the None entry.
        /// </summary>
        private DiceFxParametersPerPower GetPowerByType(DiceFxPowerType type)
        {
            if (!_fxDictionary.ContainsKey(type))
            {
                return _fxDictionary[DiceFxPowerType.None];
            }
            return _fxDictionary[type];
        }
    }
}
