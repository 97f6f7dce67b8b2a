/*
 * Controls the train's visibility, position and motion effects. Forward and reverse each activate
 * one smoke emitter, stop the other and enable the animator. Idle disables the animator and stops
 * both emitters, and visibility toggles the whole GameObject.
 */
using UnityEngine;

namespace BoardKings.TrainSystem
{
    public class Train : CachedTransformMonoBehaviour
    {
        [SerializeField] private ParticleSystem _trainSmokeFront = null;
        [SerializeField] private ParticleSystem _trainSmokeRear = null;
        [SerializeField] private Animator _animator = null;

        public bool IsVisible
        {
            get
            {
                return gameObject.activeSelf;
            }
            set
            {
                gameObject.SetActive(value);
            }
        }

        public Vector3 WorldPosition
        {
            get
            {
                return CachedTransform.position;
            }
            set
            {
                CachedTransform.position = value;
            }
        }
        
        public void PlayForwardAnimation()
        {
	        _trainSmokeFront.gameObject.SetActive(true);
	        _trainSmokeRear.gameObject.SetActive(false);
	        // The animator is enabled only here and in the reverse method, so after Idle the
	        // animation holds its current pose until one of those methods runs again.
	        _animator.enabled = true;
	        
	        _trainSmokeRear.Stop();
	        _trainSmokeFront.Play();
        }

        public void PlayReverseAnimation()
        {
	        _trainSmokeFront.gameObject.SetActive(false);
	        _trainSmokeRear.gameObject.SetActive(true);
	        _animator.enabled = true;
	        
	        _trainSmokeFront.Stop();
	        _trainSmokeRear.Play();
        }

        public void Idle()
        {
	        _animator.enabled = false;
	        _trainSmokeRear.Stop();
	        _trainSmokeFront.Stop();
        }
    }
}
