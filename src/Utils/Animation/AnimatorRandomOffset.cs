using UnityEngine;

namespace BoardKings.Utils.Animation
{
    public class AnimatorRandomOffset : MonoBehaviour
    {
        [SerializeField]
        private string _stateName;

        [SerializeField]
        private Animator _animator;

        private void Start()
        {
            // The animation should have a start offset, but we need to set it in code beacuse sometimes 
            // we cant edit this animation out of the prefab, so this will patch it over
            PlayFromRandomOffset();
        }

        /// <summary>
        /// OnEnable also runs before Start on first activation, so the offset is picked twice at
        /// startup.
        /// </summary>
        private void OnEnable()
        {
            // This is an edge case. When we enable the component we would like to reset the start offset
            PlayFromRandomOffset();
        }

        private void PlayFromRandomOffset()
        {
            // Layer -1 lets the animator use the first layer holding the state; the normalized
            // start time is from 0 to 1.
            _animator.Play(_stateName, -1, UnityEngine.Random.Range(0f, 1f));
        }
    }
}
