/*
 * Scene component that hands its serialized animator, theme renderers, label, outline and logo to
 * ILayoutBox users, along with its own GameObject. TutorialBoxView exposes the same set next to
 * camera settings.
 */
using BoardKings.Layouts.InGame;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Board {
    public class LayoutBox : MonoBehaviour, ILayoutBox {
        /// <summary>
        /// Assigned in the scene or prefab; the getters return them as they are, null if left
        /// unset.
        /// </summary>
        [SerializeField] private Animator _animator;
        [SerializeField] private MeshRenderer[] _unlitThemeRenderers;
        [SerializeField] private Text _layoutLabel;
        [SerializeField] private Outline _layoutOutline;
        [SerializeField] private SpriteRenderer _logo;

        #region ILayoutBox interface
        public Animator Animator {
            get {
                return _animator;
            }
        }

        public MeshRenderer[] UnlitThemeRenderers {
            get {
                return _unlitThemeRenderers;
            }
        }

        public Text LayoutLabel {
            get {
                return _layoutLabel;
            }
        }

        public Outline LayoutOutline {
            get {
                return _layoutOutline;
            }
        }

        public SpriteRenderer Logo {
            get {
                return _logo;
            }
        }

        /// <summary>
        /// Gives ILayoutBox users the component's own object without casting to a component.
        /// </summary>
        public GameObject GameObject {
            get {
                return gameObject;
            }
        }
        #endregion        
    }
}
