/*
 * Shows a theme logo by instantiating _logoAsset under _logosRoot with the given sprite. Each new
 * logo sends the previous one its Close trigger and destroys it when that close animation's exit
 * signal fires, so two logos can briefly overlap. _currentLogosInHierarchy holds every logo still
 * alive, including ones mid-close, so ClearAllLogos can remove them all at once.
 */
using System.Collections.Generic;
using BoardKings.Utils.Animation;
using MideRel.Extensions;
using UnityEngine;

namespace BoardKings.Inventory
{
    public class InventoryThemeLogoController : MonoBehaviour
    {
        [SerializeField] private GameObject _logoAsset;
        [SerializeField] private Transform _logosRoot;
        
        private GameObject _previousLogo;
        private List<GameObject> _currentLogosInHierarchy = new List<GameObject>();
        
        private static readonly int AnimationTriggerHideLogo = Animator.StringToHash("Close");

        public void ApplyThemeLogo(Sprite newImage)
        {
            if (newImage == null)
            {
                return;
            }

            // A previous logo without an Animator is not closed here and stays until
            // ClearAllLogos.
            if (_previousLogo != null)
            {
                Animator previousLogo = _previousLogo.GetComponent<Animator>();

                if (previousLogo != null)
                {
                    BasicAnimationState animState = previousLogo.GetBehaviour<BasicAnimationState>();
                    // AddOnce limits the handler to a single call for this close.
                    animState.ExitSignal.AddOnce(OnEndPreviousLogoCloseAnimation);
                    previousLogo.SetTrigger(AnimationTriggerHideLogo);
                }
            }

            GameObject instantiateObject = Instantiate(_logoAsset);
            instantiateObject.transform.SetParent(_logosRoot, false);
            _currentLogosInHierarchy.Add(instantiateObject);
            
            UnityEngine.UI.Image image = instantiateObject.GetComponent<UnityEngine.UI.Image>();

            if (image != null)
            {
                image.sprite = newImage;
            }

            _previousLogo = instantiateObject;
        }

        private void OnEndPreviousLogoCloseAnimation(Animator oldLogoAnimator, AnimatorStateInfo stateInfo, int layer)
        {
            Destroy(oldLogoAnimator.gameObject);
            _currentLogosInHierarchy.Remove(oldLogoAnimator.gameObject);
        }
        
        public void ClearAllLogos()
        {
            _currentLogosInHierarchy.ForEach((logo) => Destroy(logo.gameObject));
            _currentLogosInHierarchy.Clear();
            // Dropping the reference stops the next ApplyThemeLogo from triggering a destroyed
            // logo.
            _previousLogo = null;
        }
    }
}
