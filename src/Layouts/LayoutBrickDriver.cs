/*
 * Drives a layout brick's animator, resetting it to its default state and playing its hide
 * animation.
 */
using RSG;
using UnityEngine;
using BoardKings.Utils.Animation;

namespace BoardKings.Layouts
{
    public class LayoutBrickDriver : MonoBehaviour
    {
        private static readonly int HideHash = Animator.StringToHash("Hide");

        [SerializeField] private Animator _animator;

        public void Initialize()
        {
            // Set animator to default state.
            _animator.Rebind();
            _animator.Update(0);
        }

		public IPromise Hide()
		{
			_animator.SetTrigger(HideHash);
            // The promise comes from the first BasicClosedAnimationState behaviour on the animator
            // and settles when the hide state exits.
            return _animator.GetBehaviour<BasicClosedAnimationState>().GetExitPromise(HideHash);
		}
	}
}
