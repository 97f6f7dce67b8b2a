/*
 * Wraps an instantiated building and computes its quest marker offset once, at construction. The
 * offset's y is the highest top of any MeshRenderer bounds in the object, including inactive
 * children, and x and z stay zero. CleanUp destroys the object and clears both references.
 */
using System;
using MideRel.Utils;
using UnityEngine;
using Object = UnityEngine.Object;

namespace BoardKings.Building.BuildingLoader
{
    public class OffsetGeneratingLoadedBuilding : ILoadedBuilding
    {
        #region Private variables

        private GameObject _buildingGameObject;
        private BuildingOffsetData _buildingOffsetData;

        #endregion

        public OffsetGeneratingLoadedBuilding(GameObject buildingGameObject)
        {
            _buildingGameObject = buildingGameObject;
            _buildingOffsetData = GenerateBuildingOffset(buildingGameObject);
        }

        public GameObject GameObject
        {
            get { return _buildingGameObject; }
        }

        public BuildingOffsetData BuildingOffsetData
        {
            get { return _buildingOffsetData; }
        }

        public static BuildingOffsetData GenerateBuildingOffset(GameObject buildingPrefab)
        {
            if (buildingPrefab == null)
            {
                // A null object gives null offset data rather than a zero offset.
                return null;
            }
            BuildingOffsetData buildingOffset = new BuildingOffsetData
            {
                LocalQuestOffset = GetLocalQuestTop(buildingPrefab)
            };
            return buildingOffset;
        }

        private static Vector3 GetLocalQuestTop(GameObject buildingPrefab)
        {
            // Example: renderers topping at 1.5 and 3.2 give (0, 3.2, 0). With no renderers, or
            // all tops at or below 0, the result stays Vector3.zero.
            MeshRenderer[] renderers = buildingPrefab.GetComponentsInChildren<MeshRenderer>(true);

            Vector3 localQuestOffset = Vector3.zero;
            foreach (var meshRenderer in renderers)
            {
                if (meshRenderer.bounds.max.y > localQuestOffset.y)
                {
                    localQuestOffset.y = meshRenderer.bounds.max.y;
                }
            }

            return localQuestOffset;
        }

        public virtual void CleanUp()
        {
            Object.Destroy(_buildingGameObject);

            _buildingGameObject = null;

            _buildingOffsetData = null;
        }
    }
}
