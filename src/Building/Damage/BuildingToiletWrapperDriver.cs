/*
 * Shows damage by placing a pooled overlay object inside the building's model root, sized from the
 * building's height and depth, instead of by swapping materials. It exposes no damageable
 * components, so DamageService only calls Damage on it. Initialize must run first to set up the
 * pool and the container. Fix returns the overlay to the pool.
 */
using System.Collections.Generic;
using BoardKings.Board;
using UnityEngine;

namespace BoardKings.Building.Damage
{
    public class BuildingToiletWrapperDriver : IDamageable
    {
        private const string MESH_NAME = "Color";
        private const float SCALE_Y_MULTIPLIER = 0.4f;
        private const float POSITION_X_OFFSET = 0.18f;
        private const float POSITION_Z_OFFSET = -0.101f;
        private const float SCALE_X_MULTIPLIER = 0.6603735f;

        private FastPool _pool;
        private Transform _toiletDamage;
        private BuildingTileProxy _buildingContainer;
        private Vector3 _topPosition;

        /// <summary>
        /// Gets the pool for the overlay prefab and keeps the container whose ModelRoot receives
        /// the overlay.
        /// </summary>
        public void Initialize(BuildingTileProxy buildingContainer, Vector3 topPosition, GameObject toiletDamagePrefab)
        {
            _topPosition = topPosition;
            _pool = FastPoolManager.GetPool(toiletDamagePrefab, true);
            _pool.ParentOnCache = true;
            _pool.NotificationType = PoolItemNotificationType.DoNothing;

            _buildingContainer = buildingContainer;
        }

        public List<IDamageableComponent> DamageableComponents
        {
            get { return null; }
        }

        public void Damage(bool animate)
        {
            var buildingSize = CalculateBuildingSize();
            _toiletDamage = _pool.FastInstantiate<Transform>(_buildingContainer.ModelRoot);
            _toiletDamage.Rotate(0f, 90f, 0f);
            // The overlay is turned 90 degrees about Y, so its X scale follows the building's
            // depth (Z) and its Y scale follows the height. A depth of 1.5 and a height of 2 give
            // a scale of about (0.99, 0.8, 1).
            _toiletDamage.localScale = new Vector3(buildingSize.z * SCALE_X_MULTIPLIER,
                buildingSize.y * SCALE_Y_MULTIPLIER, 1f);
            _toiletDamage.localPosition = new Vector3(POSITION_X_OFFSET, 0f, POSITION_Z_OFFSET);

            var animator = _toiletDamage.GetComponent<Animator>();
            // With animate false the overlay's animator is disabled; with animate true it is
            // enabled.
            if (animator != null)
                animator.enabled = animate;
        }

        /// <summary>
        /// Takes the largest bounds height and depth among renderers whose object name starts with
        /// "Color". X stays 0 because it is not used. With no such renderer, both values are 0.
        /// Renderer bounds are in world space, so they include the model's scale.
        /// </summary>
        private Vector3 CalculateBuildingSize()
        {
            var meshRenderers = _buildingContainer.ModelRoot.GetComponentsInChildren<MeshRenderer>(true);

            float maxZ = 0;
            float maxY = 0;

            for (int i = 0; i < meshRenderers.Length; i++)
            {
                var meshRenderer = meshRenderers[i];
                if (!meshRenderer.gameObject.name.StartsWith(MESH_NAME)) continue;

                if (meshRenderer.bounds.size.z > maxZ)
                    maxZ = meshRenderer.bounds.size.z;

                if (meshRenderer.bounds.size.y > maxY)
                    maxY = meshRenderer.bounds.size.y;
            }

            return new Vector3(0, maxY, maxZ);
        }

        public void Fix()
        {
            if (_toiletDamage != null)
            {
                _pool.FastDestroy(_toiletDamage);
            }
            // Cleared in either case, so a second Fix does nothing.
            _toiletDamage = null;
        }
    }
}
