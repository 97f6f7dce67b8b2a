/*
 * Fills one coming-soon badge: it writes the unlock threshold into the label through a serialized
 * format string, starts or stops the badge animation, and scales the listed inner rects. SetUp
 * stores the animation flag so that OnEnable can apply it again whenever the object becomes
 * active. PlayAnimation does nothing while the object is inactive in the hierarchy, so the stored
 * flag is what makes a later activation play it.
 */
using BoardKings.Utils.Extensions;
using MideRel.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.BottomPanel.ComingSoon
{
    public class ComingSoonController : MonoBehaviour
    {
        [SerializeField] private UnityEngine.Animation _comingSoonAnimation;
        [SerializeField] private Text _unlockText;
        /// <summary>
        /// Composite format whose {0} slot receives unlocksAt; for example, unlocksAt 15 puts 15 in
        /// that slot.
        /// </summary>
        [SerializeField] private string _unlockTextFormat;

        /// <summary>
        /// Optional; when this is null or empty, ScaleInnerUI returns without scaling anything.
        /// </summary>
        [SerializeField] private RectTransform[] _scaleables;

        private bool _shouldPlayAnimation;

        public void SetUp(int unlocksAt, bool playAnimation, float scale = 1f)
        {
            _shouldPlayAnimation = playAnimation;

            SetUpText(unlocksAt);
            PlayAnimation(playAnimation);
            ScaleInnerUI(scale);
        }

        private void SetUpText(int unlocksAt)
        {
            _unlockText.text = string.Format(_unlockTextFormat, unlocksAt);
        }

        private void PlayAnimation(bool play)
        {
            if (!gameObject.activeInHierarchy)
            {
                return;
            }

            _comingSoonAnimation.SafePlayStop(play);
        }

        private void ScaleInnerUI(float scale)
        {
            if (_scaleables.IsNullOrEmpty())
            {
                return;
            }

            for (var i = 0; i < _scaleables.Length; ++i)
            {
                // Only x and y follow the scale and z stays 1, so a scale of 0.8 gives (0.8, 0.8,
                // 1).
                _scaleables[i].localScale = new Vector3(scale, scale, 1f);
            }
        }

        private void OnEnable()
        {
            PlayAnimation(_shouldPlayAnimation);
        }
    }
}
