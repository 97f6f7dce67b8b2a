/*
 * Shows damage on a building model by swapping materials and animating shader values. On Awake,
 * mesh renderers are sorted by name prefix into damageable components, and each component knows
 * its break category and which texture property to read. DamageService gives those components
 * broken materials and then calls Damage. Damage sets animator flags and, when animating, ramps
 * break and darken values over 0.3 seconds on temporary material copies. Fix stops a running ramp,
 * restores each component's original material and clears the animator's damaged flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BoardKings.Building.Damage
{
    /// <summary>
    /// Initialize is optional; without an animator, Damage and Fix work on materials only.
    /// </summary>
    public class BuildingDamageDriver : MonoBehaviour, IDamageable
    {
        private const float ANIMATION_DURATION = 0.3f;
        private const string SHADER_PARAM_BREAK_NAME = "_BreakPower";
        private const float SHADER_PARAM_BREAK_POWER = 0.194f;
        private const string SHADER_PARAM_DARK_NAME = "_Darken";
        private const float SHADER_PARAM_DARK_POWER = 0.5f;

        private Animator _animator;
        private Coroutine _damageRoutine;
        /// <summary>
        /// Filled only in Awake; renderers with other name prefixes are never tracked.
        /// </summary>
        private List<IDamageableComponent> _damageableComponents = new List<IDamageableComponent>();

        /// <summary>
        /// The parameter hashes are computed once and shared by all instances.
        /// </summary>
        private static readonly int IsDamagedHash = Animator.StringToHash ("IsDamaged");
        private static readonly int DamageImmediateHash = Animator.StringToHash ("DamageImmediate");

        public List<IDamageableComponent> DamageableComponents
        {
            get { return _damageableComponents; }
        }

        public void Awake()
        {
            // includeInactive true also picks up renderers on hidden children.
            var meshRenderers = GetComponentsInChildren<MeshRenderer>(true);

            for (int i = 0; i < meshRenderers.Length; i++)
            {
                ResolveRenderer(meshRenderers[i]);
            }
        }

        public void Initialize(Animator animator)
        {
            _animator = animator;
        }

        /// <summary>
        /// With animate false, DamageImmediate is set true and no coroutine runs. With animate
        /// true, DamageImmediate is set false and the ramp starts. The ramp copies each component's
        /// damaged material, so DamageService assigns those materials first.
        /// </summary>
        public void Damage(bool animate)
        {
            if (_animator != null)
            {
                _animator.SetBool(IsDamagedHash, true);
                _animator.SetBool(DamageImmediateHash, !animate);
            }

            if (animate)
                _damageRoutine = StartCoroutine(DamageAnimationRoutine());
        }

        public void Fix()
        {
            // The temporary copies are removed before the components are fixed. If this ran
            // afterwards, it would put the broken material back over the restored original.
            if (_damageRoutine != null)
            {
                StopCoroutine(_damageRoutine);
                _damageRoutine = null;
                RemoveTemporaryMaterialInstances();
            }

            foreach (IDamageableComponent damageableComponent in DamageableComponents)
            {
                damageableComponent.Fix();
            }

            if (_animator != null)
                _animator.SetBool(IsDamagedHash, false);
        }

        private void ResolveRenderer(MeshRenderer meshRenderer)
        {
            var currentName = meshRenderer.name;
            // The first matching prefix wins. "ColorMap" and "Unlit" read "_Color_Map" as Color
            // and Sign, and both glass prefixes read "_MainTex". For example, "ColorMap_Roof"
            // becomes a Color component, and any other name is ignored.
            if (currentName.StartsWith("ColorMap"))
                SetupRenderer(meshRenderer, BreakCategoryType.Color, "_Color_Map");
            else if (currentName.StartsWith("Unlit"))
                SetupRenderer(meshRenderer, BreakCategoryType.Sign, "_Color_Map");
            else if (currentName.StartsWith("Matcap_Glass"))
                SetupRenderer(meshRenderer, BreakCategoryType.Glass, "_MainTex");
            else if (currentName.StartsWith("Matcap_LM_Glass"))
                SetupRenderer(meshRenderer, BreakCategoryType.Glass, "_MainTex");
        }

        private void SetupRenderer(MeshRenderer meshRenderer, BreakCategoryType breakCategory, string textureName)
        {
            _damageableComponents.Add(new DamageableBuildingComponent(breakCategory, meshRenderer, textureName));
        }

        /// <summary>
        /// Worked example: a frame at 0.15 seconds passes 0.5, which gives _BreakPower 0.097 and
        /// _Darken 0.25.
        /// </summary>
        private IEnumerator DamageAnimationRoutine()
        {
            SetupTemporaryMaterialInstances();

            float timePassed = 0f;
            while (timePassed < ANIMATION_DURATION)
            {
                PartialBuildingDamage(timePassed / ANIMATION_DURATION);
                // Time is added after each frame's values are applied, so the first call uses 0
                // and the last uses a value below 1.
                timePassed += Time.deltaTime;
                yield return null;
            }

            // The renderers go back to the shared broken material. The handle is cleared so Fix
            // does not try to stop a finished coroutine.
            RemoveTemporaryMaterialInstances();
            _damageRoutine = null;
        }
        
        private void SetupTemporaryMaterialInstances()
        {
            for (int i = 0; i < DamageableComponents.Count; i++)
            {
                (DamageableComponents[i] as DamageableBuildingComponent).SetTemporaryMaterialInstance();
            }
        }

        private void RemoveTemporaryMaterialInstances()
        {
            for (int i = 0; i < DamageableComponents.Count; i++)
            {
                (DamageableComponents[i] as DamageableBuildingComponent).RemoveTemporaryMaterialInstance();
            }
        }

        private void PartialBuildingDamage(float value)
        {
            for (int i = 0; i < DamageableComponents.Count; i++)
            {
                (DamageableComponents[i] as DamageableBuildingComponent).PartialDamage(value);
            }
        }

        /// <summary>
        /// Wraps one renderer and remembers both the material it had before damage and the broken
        /// material that replaced it.
        /// </summary>
        [Serializable]
        public class DamageableBuildingComponent : IDamageableComponent
        {
            private BreakCategoryType _breakCategory;
            private MeshRenderer _meshRenderer;
            private bool _isDamaged;
            private string _textureName;

            private Material _undamagedMaterial;
            private Material _damagedMaterial;

            public DamageableBuildingComponent(BreakCategoryType breakCategory, MeshRenderer meshRenderer, string textureName)
            {
                _breakCategory = breakCategory;
                _meshRenderer = meshRenderer;
                _textureName = textureName;
            }

            /// <summary>
            /// Only a damaged component is restored, so Fix on an undamaged one leaves its material
            /// alone.
            /// </summary>
            public void Fix()
            {
                if (!_isDamaged)
                    return;

                _meshRenderer.sharedMaterial = _undamagedMaterial;
                _isDamaged = false;
            }

            public BreakCategoryType BreakCategory { get { return _breakCategory; } }

            public Material DamagableMaterial
            {
                get { return _meshRenderer.sharedMaterial; }
                // Assigning records the current material as the original before swapping in the
                // broken one. DamageService skips components that are already damaged, which keeps
                // the first saved original.
                set
                {
                    _undamagedMaterial = _meshRenderer.sharedMaterial;
                    _damagedMaterial = value;
                    _meshRenderer.sharedMaterial = _damagedMaterial;

                    _isDamaged = true;
                }
            }

            public bool IsDamaged { get { return _isDamaged; } }

            /// <summary>
            /// Read from the property chosen at setup, for example "_MainTex" for glass. It is null
            /// when the renderer has no material.
            /// </summary>
            public Texture Texture
            {
                get
                {
                    if (DamagableMaterial == null)
                        return null;

                    return DamagableMaterial.GetTexture(_textureName);
                }
            }

            public void SetTemporaryMaterialInstance()
            {
                // A private copy, so the per-frame values leave the broken material unchanged;
                // DamageMap shares that material between components with the same texture.
                _meshRenderer.sharedMaterial = UnityEngine.Object.Instantiate(_damagedMaterial);
            }

            public void PartialDamage(float value)
            {
                // Writes to whatever material the renderer holds, which during the ramp is the
                // temporary copy.
                DamagableMaterial.SetFloat(SHADER_PARAM_BREAK_NAME, SHADER_PARAM_BREAK_POWER * value);
                DamagableMaterial.SetFloat(SHADER_PARAM_DARK_NAME, SHADER_PARAM_DARK_POWER * value);
            }

            public void RemoveTemporaryMaterialInstance()
            {
                var tempMaterial = _meshRenderer.sharedMaterial;
                _meshRenderer.sharedMaterial = _damagedMaterial;
                // The copy is destroyed once the shared broken material is back on the renderer.
                Destroy(tempMaterial);
            }
        }
    }
}
