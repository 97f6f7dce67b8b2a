/*
 * Shows either the default mayor or a mayor instantiated from a given prefab inside the office.
 * Setting the same prefab again reuses the existing instance, while a new prefab replaces it, and
 * showing the default destroys any custom mayor. The sequence animator and office camera are
 * exposed for the view to drive.
 */
using BoardKings.Utils;
using BoardKings.Utils.Animation;
using UnityEngine;

namespace BoardKings.LevelUp
{
    /// <summary>
    /// Town hall view of the mayor and lift animations.
    /// </summary>
    public class TownHallOffice : MonoBehaviour
    {
        [SerializeField] private Animator _sequenceAnimator;
        public Animator SequenceAnimator { get { return _sequenceAnimator; } }

        [SerializeField] private Camera _officeCamera;
        public Camera OfficeCamera { get { return _officeCamera; } }

        [SerializeField] private GameObject _mayorHolder;
        [SerializeField] private GameObject _defaultMayor;
        /// <summary>
        /// Compared with the requested prefab so a repeated SetMayor reactivates the instance
        /// instead of creating a new one.
        /// </summary>
        private GameObject _currentMayorPrefab;
        private GameObject _currentMayor;

        public void ShowDefaultMayor()
        {
            GameObjectUtils.SafeSetActive(_defaultMayor, true);
            RemoveOldMayor();
        }

        public void SetMayor(GameObject mayorPrefab)
        {
            GameObjectUtils.SafeSetActive(_defaultMayor, false);
            // Same prefab: the existing instance is only reactivated, keeping its transform and
            // state.
            if (_currentMayorPrefab == mayorPrefab)
            {
                GameObjectUtils.SafeSetActive(_currentMayor, true);
                return;
            }
            RemoveOldMayor();
            _currentMayor = Instantiate(mayorPrefab, _mayorHolder.transform, false) as GameObject;
            // Local transform is reset so the mayor sits exactly on the holder whatever the
            // prefab's own root transform is.
            _currentMayor.transform.localPosition = Vector3.zero;
            _currentMayor.transform.localRotation = Quaternion.identity;
            _currentMayor.transform.localScale = Vector3.one;
            _currentMayorPrefab = mayorPrefab;
        }

        private void RemoveOldMayor()
        {
            if (_currentMayor != null)
            {
                // Deactivated before Destroy so it disappears in this frame, since Destroy takes
                // effect later.
                GameObjectUtils.SafeSetActive(_currentMayor, false);
                Destroy(_currentMayor);
            }
            // Cleared so the next SetMayor always creates a new instance, even for the prefab used
            // before.
            _currentMayorPrefab = null;
        }
    }
}
