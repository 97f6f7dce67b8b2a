/*
 * Holds a building object and its offset data, and has a static Clone that duplicates both. Clone
 * copies the GameObject through Object.Instantiate and the offset into a new BuildingOffsetData;
 * null parts stay null in the copy.
 */
using UnityEngine;

namespace BoardKings.Building.BuildingLoader
{
    public class SimpleLoadedBuilding : ILoadedBuilding
    {

        #region Private Variables

        private GameObject _buildingGameObject;
        private BuildingOffsetData _buildingOffsetData;

        #endregion

        public SimpleLoadedBuilding(GameObject buildingGameObject, BuildingOffsetData buildingOffsetData)
        {
            _buildingGameObject = buildingGameObject;
            _buildingOffsetData = buildingOffsetData;
        }

        public GameObject GameObject
        {
            get { return _buildingGameObject; }
        }

        public BuildingOffsetData BuildingOffsetData
        {
            get { return _buildingOffsetData; }
        }

        public static SimpleLoadedBuilding Clone(ILoadedBuilding loadedBuilding)
        {
            GameObject newBuildingGameObject = null;
            BuildingOffsetData newBuildingOffsetData = null;

            if (loadedBuilding.GameObject != null)
            {
                newBuildingGameObject = Object.Instantiate(loadedBuilding.GameObject);
            }

            if (loadedBuilding.BuildingOffsetData != null)
            {
                newBuildingOffsetData = new BuildingOffsetData
                {
                    LocalQuestOffset = loadedBuilding.BuildingOffsetData.LocalQuestOffset
                };
            }

            return new SimpleLoadedBuilding(newBuildingGameObject, newBuildingOffsetData);
        }

        public virtual void CleanUp()
        {
            // Unity's bool check is false for a destroyed object as well as null, so a building
            // already destroyed elsewhere is skipped.
            if(_buildingGameObject)
            {
                // Destroy runs at the end of the frame, so deactivating first hides the building
                // immediately.
                _buildingGameObject.SetActive(false);
                Object.Destroy(_buildingGameObject);
            }

            _buildingGameObject = null;

            _buildingOffsetData = null;
        }
    }

}
