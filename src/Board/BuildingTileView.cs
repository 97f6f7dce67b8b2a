/*
 * Places one building plot on the board and manages the model, rubble, hover price and animator
 * triggers parented under the proxy's ModelRoot. The definition overload of Initialize positions
 * the tile and dispatches BuildingInitializedSignal. The service overload hands the services to
 * the proxy's occupy handler, stores the damage type and relays the upgrade animation's completion
 * as LandmarkLandedSignal. That overload has to run before ApplyBuilding, because ApplyBuilding
 * reads the stored damage type. OnPoolBuilding and OnPoolRubble drop the references that
 * ApplyBuilding and ApplyRubble set.
 */
using System.Collections;
using BoardKings.Audio.SFX;
using BoardKings.Building;
using BoardKings.Building.Damage;
using BoardKings.Economy;
using BoardKings.GameCamera;
using BoardKings.Layouts.Definitions;
using BoardKings.Occupy;
using BoardKings.Player;
using BoardKings.Player.Profile;
using BoardKings.Quests.Signals;
using BoardKings.Services;
using BoardKings.Themes.Data;
using BoardKings.Utils;
using RSG;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.Board
{
    /// <summary>
    /// One building plot of the board: it holds the loaded building model or its rubble, and plays
    /// the occupy, piggy bank, destroy and landmark sequences on it.
    /// </summary>
    public class BuildingTileView : View
    {
        /// <summary>
        /// Animator trigger names, passed to SetTrigger by PlayTrigger.
        /// </summary>
        private const string PIGGY_BANK_TRIGGER = "PiggyBank";
        private const string DESTROY_TRIGGER = "Destroy";
        private const float TRANSFORM_TO_ICON_DURATION = 0.5f;
        /// <summary>
        /// World units above the tile's position, to which the piggy hammer height is added: 2 plus
        /// a hammer height of 1.5 places the price 3.5 units up.
        /// </summary>
        private const float HOVER_PRICE_HEIGHT = 2f;

        [SerializeField] private BuildingTileProxy _proxy;
        [SerializeField] private MingleHoverPrice _hoverPricePrefab;
        [SerializeField] private GameObject _toiletDamagePrefab;
        [SerializeField] private Transform _signPivot;
        [SerializeField] private GameObject _pointingBunnies;
        [SerializeField] private GameObject _dependencyPointingBunnies;
        [SerializeField] private GameObject[] _dependencyParts = new GameObject[0];

        private readonly Signal _buildingInitializedSignal = new Signal();
        private readonly Signal _landmarkLandedSignal = new Signal();
        /// <summary>
        /// Set only by the service overload of Initialize; until then it holds the enum's default
        /// value.
        /// </summary>
        private DamageType _damageType;
        private GameObject _currentModel;
        private PoolableRubbleModel _currentRubble;
        private MingleHoverPrice _hoverPrice;
        /// <summary>
        /// Created on the first SetOccupyTop call and reused after that.
        /// </summary>
        private Transform _occupyAnchor;
        private float _piggyHammerHeight;

        public Signal BuildingInitializedSignal { get { return _buildingInitializedSignal; } }

        /// <summary>
        /// Sent when a landmark lands on this building at the end of its upgrade.
        /// </summary>
        public Signal LandmarkLandedSignal { get { return _landmarkLandedSignal; } }

        public int Id { get; private set; }

        public IDamageable Damageable { get; private set; }

        /// <summary>
        /// Read only by ApplyBuilding on the toilet paper path, so it must be set before the model
        /// is applied.
        /// </summary>
        public Vector3 DamageSmokeOffset { get; set; }

        public Vector3 LandmarkIconPosition { get { return _proxy.LandmarkIconPosition; } }

        public void Initialize(DefinitionBuilding definition)
        {
            Id = definition.Id;
            transform.position = definition.transform.position;
            transform.rotation = definition.transform.rotation;
            _buildingInitializedSignal.Dispatch();
        }

        public void Initialize(IProfilePictureProvider profilePictureProvider, IGameCameraService gameCameraService, ISFXManager sfxManager,
                               IOccupyService occupyService, DamageType damageType, IBKEventService bkEventService)
        {
            _damageType = damageType;
            _proxy.OccupyHandler.Initialize(profilePictureProvider, gameCameraService, sfxManager, occupyService, bkEventService);
            _proxy.UpgradeAnimationController.OnUpgradeAnimationComplete.AddListener(() => _landmarkLandedSignal.Dispatch());
        }

        public void SetupDependencyConstruction(DefinitionDependency definition)
        {
            // The loop runs to the shorter of the two lengths: with two part objects, Part_3 is
            // ignored, and part objects past the third are left untouched.
            bool[] parts = { definition.Part_1, definition.Part_2, definition.Part_3 };
            for (int i = 0; i < _dependencyParts.Length && i < parts.Length; i++)
            {
                GameObjectUtils.SafeSetActive(_dependencyParts[i], parts[i]);
            }
        }

        public void ChangeBoardSkin(IBoardSkinData skinData)
        {
            ThemeUtils.ChangeBoardSkin(gameObject, skinData);
        }

        public void ApplyBuilding(GameObject model, BuildingData buildingData)
        {
            _currentModel = model;
            // Cleared before the null check, so applying a null model leaves no Damageable from
            // the previous model.
            Damageable = null;
            if (model == null)
            {
                return;
            }

            // Passing false keeps local values, and the resets that follow put the model exactly
            // at ModelRoot's origin with unit scale, whatever pose it had before.
            model.transform.SetParent(_proxy.ModelRoot, false);
            model.transform.localPosition = Vector3.zero;
            model.transform.localRotation = Quaternion.identity;
            model.transform.localScale = Vector3.one;
            model.SetActive(true);

            // Toilet paper damage uses a separate driver placed at ModelRoot's world position plus
            // DamageSmokeOffset. Otherwise the model's own BuildingDamageDriver is used, and a
            // model without one leaves Damageable null.
            if (_damageType == DamageType.ToiletPaper)
            {
                var toiletDamage = new BuildingToiletWrapperDriver();
                toiletDamage.Initialize(_proxy, _proxy.ModelRoot.position + DamageSmokeOffset, _toiletDamagePrefab);
                Damageable = toiletDamage;
            }
            else
            {
                var damageDriver = model.GetComponent<BuildingDamageDriver>();
                if (damageDriver != null)
                {
                    damageDriver.Initialize(_proxy.Animator);
                }
                Damageable = damageDriver;
            }
        }

        public void ApplyRubble(PoolableRubbleModel rubble)
        {
            // Stored even when null; ShowDestroyedBuilding checks it before use.
            _currentRubble = rubble;
            if (rubble == null || rubble.Rubble == null)
            {
                return;
            }
            rubble.Rubble.transform.SetParent(_proxy.ModelRoot, false);
            rubble.Rubble.transform.localPosition = Vector3.zero;
            rubble.Rubble.transform.localRotation = Quaternion.identity;
            // Kept hidden until ShowDestroyedBuilding turns it on.
            rubble.Rubble.SetActive(false);
        }

        public void ShowDestroyedBuilding()
        {
            if (_currentRubble != null)
            {
                GameObjectUtils.SafeSetActive(_currentRubble.Rubble, true);
            }
            // The proxy's built-in rubble is shown whether or not a pooled rubble model was
            // applied.
            GameObjectUtils.SafeSetActive(_proxy.Rubble, true);
        }

        public void PlayUpgradeAnimation(UpgradeAnimationType animationType, float currentOffset, float nextOffset)
        {
            // The tile's world height is passed along with the two offsets.
            _proxy.UpgradeAnimationController.PlayUpgradeAnimation(animationType, currentOffset, nextOffset, transform.position.y);
        }

        public void ShowOccupySequence(bool interactive, BasePlayer occupiedBy)
        {
            _proxy.OccupyHandler.ShowOccupySequence(interactive, occupiedBy);
        }

        public void TakeBackBuilding(BasePlayer occupiedBy)
        {
            _proxy.OccupyHandler.TakeBackBuilding(occupiedBy);
        }

        public void SetOccupyTop(Vector3? offset)
        {
            if (_occupyAnchor == null)
            {
                _occupyAnchor = new GameObject("occupy_top").transform;
                _occupyAnchor.SetParent(_proxy.ModelRoot, false);
            }
            // A null offset puts the anchor at ModelRoot's origin.
            _occupyAnchor.localPosition = offset ?? Vector3.zero;
            _proxy.OccupyHandler.SetOccupyAnchor(_occupyAnchor);
        }

        public void ShowPiggyBankSequence(bool interactive)
        {
            PlayTrigger(PIGGY_BANK_TRIGGER);
        }

        public void SetPiggyHammerHeight(BuildingOffsetData offsetData)
        {
            // With no offset data the hover price sits at its base height.
            _piggyHammerHeight = offsetData == null ? 0f : offsetData.LocalQuestOffset.y;
        }

        public void ShowDestroySequence(bool interactive)
        {
            PlayTrigger(DESTROY_TRIGGER);
            // The rubble is shown in the same call as the trigger, without waiting for the
            // animation to play.
            ShowDestroyedBuilding();
        }

        public void ShowHoverPrice(BKResource price, bool showBonusIcon)
        {
            // Removes any earlier instance first, so at most one hover price exists per tile.
            DestroyHoverPrice();
            if (_hoverPricePrefab == null)
            {
                return;
            }
            _hoverPrice = Instantiate(_hoverPricePrefab, transform);
            _hoverPrice.Initialize(transform.position + Vector3.up * (HOVER_PRICE_HEIGHT + _piggyHammerHeight));
            // Takes the first nonzero of Keys, Cash and PremiumCurrency. Keys 0 and Cash 500 shows
            // 500; if all three are zero, the zero PremiumCurrency is shown.
            long amount = price.Keys != 0 ? price.Keys : price.Cash != 0 ? price.Cash : price.PremiumCurrency;
            _hoverPrice.SetPrice(amount, showBonusIcon);
        }

        public void ClaimHoverPrice()
        {
            if (_hoverPrice == null)
            {
                return;
            }
            // DestroyHoverPrice is passed as the completion callback, so the instance removes
            // itself once its claim animation ends.
            _hoverPrice.Play(DestroyHoverPrice);
        }

        public void DestroyHoverPrice()
        {
            if (_hoverPrice != null)
            {
                Destroy(_hoverPrice.gameObject);
                // Clearing the field makes repeated calls do nothing.
                _hoverPrice = null;
            }
        }

        public void ShowBunnys(ShowBunnysPointingToQuestSignalData pointingBunniesData, bool isDependency)
        {
            GameObjectUtils.SafeSetActive(isDependency ? _dependencyPointingBunnies : _pointingBunnies, pointingBunniesData.Show);
        }

        public void PositionSign(ForSaleSignController sign)
        {
            sign.PositionAt(_signPivot != null ? _signPivot : transform);
        }

        /// <summary>
        /// Shrinks the building away, so it seems to turn into its landmark icon; the size comes
        /// back for the next model.
        /// </summary>
        public IPromise TransformToIcon()
        {
            var promise = new Promise();
            StartCoroutine(ShrinkModelRoutine(promise));
            return promise;
        }

        public void SetVisible(bool visible, bool animate)
        {
            // Toggling ModelRoot also hides the rubble and the occupy anchor, since both are
            // parented under it.
            _proxy.ModelRoot.gameObject.SetActive(visible);
        }

        public void OnPoolBuilding()
        {
            _currentModel = null;
            Damageable = null;
            _proxy.Cleanup();
        }

        public void OnPoolRubble()
        {
            _currentRubble = null;
            GameObjectUtils.SafeSetActive(_proxy.Rubble, false);
        }

        public void Dispose()
        {
            // This also stops a running shrink, whose promise then never resolves and whose
            // ModelRoot keeps its partly shrunk scale.
            StopAllCoroutines();
            DestroyHoverPrice();
        }

        private void PlayTrigger(string trigger)
        {
            if (_proxy.Animator != null)
            {
                _proxy.Animator.SetTrigger(trigger);
            }
        }

        private IEnumerator ShrinkModelRoutine(Promise promise)
        {
            Transform root = _proxy.ModelRoot;
            Vector3 startScale = root.localScale;
            float elapsed = 0f;
            while (elapsed < TRANSFORM_TO_ICON_DURATION)
            {
                // The scale falls in proportion to elapsed time: 0.25 s into the 0.5 s run gives
                // half the start scale.
                root.localScale = Vector3.Lerp(startScale, Vector3.zero, elapsed / TRANSFORM_TO_ICON_DURATION);
                elapsed += Time.deltaTime;
                yield return null;
            }
            // The original scale is restored in the frame the promise resolves, so the next model
            // appears at full size.
            root.localScale = startScale;
            promise.Resolve();
        }
    }
}
