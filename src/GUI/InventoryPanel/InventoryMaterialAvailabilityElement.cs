/*
 * Inventory element that shows selection by toggling a selected graphic and an optional unselected
 * graphic. It shows availability by swapping renderer materials for a grey material. Callers pass
 * in a skin-assets object with ApplyAvailableMaterial or drop it with ClearAvailableMaterial, and
 * each call re-runs the availability pass. A model is greyed unless the element is available and a
 * material is present. Only MeshRenderers whose lowercased name passes the theme strategy's name
 * check are changed.
 */
namespace BoardKings.GUI.InventoryPanel
{
    using BoardKings.Themes.Data;
    using BoardKings.Utils;
    using BoardKings.Utils.ThemeStrategies;
    using System;
    using UnityEngine;

    public class InventoryMaterialAvailabilityElement : BaseInventoryElement
    {
        [SerializeField]
        private Transform _selectedGraphic;
        [SerializeField]
        [Tooltip("A graphic to show when not selected, optional, can be null")]
        private Transform _unselectedGraphic;
        [SerializeField]
        private GameObject[] _inventoryModels;
        [SerializeField]
        private Material _greyMaterial;

        /// <summary>
        /// Only its null state is read here: while it is null, every model is greyed whatever
        /// IsAvailable says.
        /// </summary>
        private IPlayerSkinAssets _availableMaterial;

        public void ApplyAvailableMaterial(IPlayerSkinAssets availableMaterial)
        {
            _availableMaterial = availableMaterial;
            ShowAvailablity();
        }

        public void ClearAvailableMaterial()
        {
            _availableMaterial = null;
            ShowAvailablity();
        }

        protected override void ShowSelection()
        {
            if (_selectedGraphic != null)
            {
                _selectedGraphic.gameObject.SetActive(IsSelected);
            }

            if (_unselectedGraphic != null)
            {
                _unselectedGraphic.gameObject.SetActive(!IsSelected);
            }
        }

        protected override void ShowAvailablity()
        {
            foreach (var model in _inventoryModels)
            {
                // Grey out only if not available or there is no available material
                if (IsAvailable && _availableMaterial != null)
                {
                    continue;
                }

                // Assigns sharedMaterial, the renderer's shared asset reference, to every matching
                // renderer under the model.
                model.ApplyActionOnAllChildren<MeshRenderer>((childRenderer) =>
                {
                    // The name is lowercased before the check, so the strategy only ever sees
                    // lowercase input.
                    if (ThemeStrategy.IsNameValid(childRenderer.name.ToLowerInvariant()))
                    {
                        childRenderer.sharedMaterial = _greyMaterial;
                    }
                });
            }
        }

        /// <summary>
        /// Overridable hook that picks which renderer names count as themed parts; the base returns
        /// the avatar strategy.
        /// </summary>
        protected virtual IThemeStrategy<AvatarSkinAssets> ThemeStrategy
        {
            get
            {
                return AvatarThemeStrategy.Instance;
            }
        }
    }//class InventoryMaterialAvailabilityElement
}//namespace BoardKings.GUI.InventoryPanel
