/*
 * Inventory element that shows availability by switching between a disabled node and an enabled
 * node. It shows selection by toggling a selected graphic and an optional unselected graphic. A
 * model passed to ApplyAvailableModel is moved onto this element's layer and parented under the
 * enabled node, so it is visible only while the enabled node is active. ClearAvailableModel
 * detaches it again, and the element holds one model reference at a time.
 */
namespace BoardKings.GUI.InventoryPanel
{
    using BoardKings.Utils;
    using UnityEngine;

    public class InventoryModelAvailabilityElement : BaseInventoryElement
    {
        [SerializeField]
        private Transform _disabledNode;
        [SerializeField]
        private Transform _enabledNode;
        [SerializeField]
        private Transform _selectedGraphic;
        [SerializeField]
        [Tooltip("A graphic to show when not selected, optional, can be null")]
        private Transform _unselectedGraphic;

        private GameObject _currentAvailableModel;
        public GameObject CurrentAvailableModel
        {
            get
            {
                return _currentAvailableModel;
            }
        }

        /// <summary>
        /// Expects a non-null model. Assigning a new one without calling ClearAvailableModel first
        /// drops the reference but leaves the old model parented under the enabled node.
        /// </summary>
        public void ApplyAvailableModel(GameObject availableModel)
        {
            _currentAvailableModel = availableModel;
            // Copies this element's layer onto every child transform, so layer-based camera
            // culling treats the model like the element.
            _currentAvailableModel.ApplyActionOnAllChildren<Transform>((child) =>
            {
                child.gameObject.layer = gameObject.layer;
            });

            // Passing false keeps the model's local position, rotation and scale relative to the
            // enabled node instead of preserving its world placement.
            _currentAvailableModel.transform.SetParent(_enabledNode, false);
        }

        protected override void ShowAvailablity()
        {
            _disabledNode.gameObject.SetActive(!IsAvailable);
            _enabledNode.gameObject.SetActive(IsAvailable);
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

        public void ClearAvailableModel()
        {
            // With no model held, this returns without doing anything.
            if (_currentAvailableModel == null)
            {
                return;
            }

            // The model is only unparented to the scene root; it is not destroyed or deactivated
            // here.
            _currentAvailableModel.transform.SetParent(null);
            _currentAvailableModel = null;
        }
    }//class InventoryModelAvailabilityElement
}//namespace BoardKings.GUI.InventoryPanel
