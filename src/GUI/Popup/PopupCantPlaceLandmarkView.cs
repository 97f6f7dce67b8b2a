/*
 * Turns a can't-place reason into which icon and which message objects are active. Each call sets
 * the state of every object, so a reused popup keeps nothing from an earlier reason.
 */
using BoardKings.Landmarks;
using BoardKings.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.Popup
{
    public class PopupCantPlaceLandmarkView : PopupView
    {
        [SerializeField] private GameObject _bulldozerIcon;
        [SerializeField] private GameObject _exclamationMarkIcon;
        
        [SerializeField] private GameObject _revertText;
        [SerializeField] private GameObject _capacityText;
        [SerializeField] private GameObject _buildingDamaged;
        [SerializeField] private GameObject _buildingDestroyed;
        [SerializeField] private GameObject _buildingOccupied;
        [SerializeField] private GameObject _buildingExpanding;
        [SerializeField] private GameObject _landmarkDamaged;
        [SerializeField] private GameObject _landmarkDestroyed;
        [SerializeField] private GameObject _landmarkOccupyed;

        public void SetText(CantPlaceLandmarkReasonType reason)
        {
            // The bulldozer icon is used for None, LandmarkCapacityReached and BuildingIsModified;
            // every other reason gets the exclamation mark. Exactly one of the two icons is
            // active.
            bool isBulldozerIcon = 
                reason == CantPlaceLandmarkReasonType.None ||  
                reason == CantPlaceLandmarkReasonType.LandmarkCapacityReached || 
                reason == CantPlaceLandmarkReasonType.BuildingIsModified;

            GameObjectUtils.SafeSetActive(_bulldozerIcon, isBulldozerIcon);
            GameObjectUtils.SafeSetActive(_exclamationMarkIcon, !isBulldozerIcon);

            // Each message object is compared with its own enum value, so at most one message is
            // active. For example, BuildingDamaged shows the exclamation mark with only
            // _buildingDamaged.
            GameObjectUtils.SafeSetActive(_revertText, reason == CantPlaceLandmarkReasonType.BuildingIsAlreadyLandmark);
            // LandmarkCapacityReached is the only reason that shows a message together with the
            // bulldozer icon.
            GameObjectUtils.SafeSetActive(_capacityText, reason == CantPlaceLandmarkReasonType.LandmarkCapacityReached);
        
            // None and BuildingIsModified match no message object below, so for them only the
            // bulldozer icon is visible.
            GameObjectUtils.SafeSetActive(_buildingDamaged, reason == CantPlaceLandmarkReasonType.BuildingDamaged);
            GameObjectUtils.SafeSetActive(_buildingDestroyed, reason == CantPlaceLandmarkReasonType.BuildingDestroyed);
            GameObjectUtils.SafeSetActive(_buildingExpanding, reason == CantPlaceLandmarkReasonType.BuildingQuickExpanding);
            GameObjectUtils.SafeSetActive(_buildingOccupied, reason == CantPlaceLandmarkReasonType.BuildingOccupyed);

            GameObjectUtils.SafeSetActive(_landmarkDamaged, reason == CantPlaceLandmarkReasonType.LandmarkDamaged);
            GameObjectUtils.SafeSetActive(_landmarkDestroyed, reason == CantPlaceLandmarkReasonType.LandmarkDestroyed);
            GameObjectUtils.SafeSetActive(_landmarkOccupyed, reason == CantPlaceLandmarkReasonType.LandmarkOccupyed);
        }
    }
}
