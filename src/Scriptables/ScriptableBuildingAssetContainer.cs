/*
 * Unity asset holding the prefabs, smoke offset and animation curve sets used for buildings.
 * Values are assigned in the Inspector through private serialized fields and read through get-only
 * properties, so code holding this asset cannot change them through this type.
 */
using BoardKings.Board;
using BoardKings.Building;
using UnityEngine;

namespace BoardKings.Scriptables {
    [CreateAssetMenu(menuName = "Scriptables/Building Asset Container")]
    public class ScriptableBuildingAssetContainer : ScriptableObject {

        [SerializeField]
        private BuildingTileProxy _buildingProxy;

        [SerializeField]
        private GameObject _occupyTakeBackPrefab;

        [SerializeField]
        private GameObject _occupyMiniGamePrefab;

        /// <summary>
        /// Typed as MingleHoverPrice rather than GameObject, so the Inspector accepts only an
        /// object carrying that component and callers get the component directly.
        /// </summary>
        [SerializeField]
        private MingleHoverPrice _mingleHoverPricePrefab;

        [SerializeField]
        private GameObject _piggyBankMiniGamePrefab;

        [SerializeField]
        private GameObject _destroyMiniGamePrefab;

        [SerializeField]
        private GameObject _bunniesPointingToQuestPrefab;

        [SerializeField]
        private GameObject _bunniesPointingToFixQuestPrefab;

        /// <summary>
        /// Raw Vector3 read through DamagedBuildingSmokeOffset; no transform is applied to it here.
        /// </summary>
        [SerializeField]
        private Vector3 _damagedBuildingSmokeOffset;

        /// <summary>
        /// Three separate UpgradeAnimationData sets, one for creation, one for a normal upgrade and
        /// one for a dependency upgrade, each exposed by its own property.
        /// </summary>
        [SerializeField]
        private UpgradeAnimationData _creationAnimationCurves;

        [SerializeField]
        private UpgradeAnimationData _upgradeAnimationCurves;

        [SerializeField]
        private UpgradeAnimationData _dependencyUpgradeAnimationCurves;

        #region Properties

        public BuildingTileProxy BuildingProxy {
            get { return _buildingProxy; }
        }

        public MingleHoverPrice MingleHoverPricePrefab {
            get { return _mingleHoverPricePrefab; }
        }

        public GameObject PiggyBankMiniGamePrefab {
            get { return _piggyBankMiniGamePrefab; }
        }

        public GameObject DestroyMiniGamePrefab {
            get { return _destroyMiniGamePrefab; }
        }

        public GameObject BunniesPointingToQuestPrefab {
            get { return _bunniesPointingToQuestPrefab; }
        }

        public GameObject BunniesPointingToFixQuestPrefab {
            get { return _bunniesPointingToFixQuestPrefab; }
        }

        public Vector3 DamagedBuildingSmokeOffset {
            get { return _damagedBuildingSmokeOffset; }
        }

        public UpgradeAnimationData CreationAnimationCurves {
            get { return _creationAnimationCurves; }
        }

        public UpgradeAnimationData UpgradeAnimationCurves {
            get { return _upgradeAnimationCurves; }
        }

        public UpgradeAnimationData DependancyUpgradeAnimationCurves {
            get { return _dependencyUpgradeAnimationCurves; }
        }

        #endregion
    }
}
