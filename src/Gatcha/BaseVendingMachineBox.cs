/*
 * Holds the 3D box model of a vending machine box and the item shown inside it, and swaps either
 * one out. LoadBox destroys any previous box, parents the new one under the given transform or
 * this one, resets its local transform and then calls the InnerLoadBox hook. LoadItemIntoBox does
 * the same swap for the content under the avatar holder. The Animator, its BasicAnimationState
 * behaviour and both holder transforms are looked up on first access and cached, so they resolve
 * against whatever hierarchy exists at that moment.
 */
using MideRel.Extensions;
using RSG;
using BoardKings.Audio.SFX;
using BoardKings.Utils;
using BoardKings.Utils.Animation;
using UnityEngine;

namespace BoardKings.Gatcha
{
    public class BaseVendingMachineBox : MonoBehaviour
    {
        /// <summary>
        /// Name prefixes used to find the holder nodes somewhere in this object's hierarchy.
        /// </summary>
        private const string AVATAR_HOLDER_OBJECT_NAME = "Avatar_Holder_01";
        private const string AVATAR_DUPLICATE_HOLDER_OBJECT_NAME = "Avatar_Holder_02";

        private Animator _animator;
        private BasicAnimationState _animatorBehaviour;
        private Transform _avatarHolder;
        private Transform _avatarDuplicateHolder;

        private GameObject _boxInstance;
        private GameObject _contentInstance;

        protected Animator Animator
        {
            get
            {
                if (_animator == null)
                {
                    _animator = GetComponentInChildren<Animator>();
                }
                return _animator;
            }
        }

        protected BasicAnimationState AnimatorBehaviour
        {
            get
            {
                if (_animatorBehaviour == null)
                {
                    _animatorBehaviour = Animator.GetBehaviour<BasicAnimationState>();
                }
                return _animatorBehaviour;
            }
        }

        protected Transform AvatarHolder
        {
            get { return _avatarHolder ?? (_avatarHolder = GameObjectUtils.FindStartsWithNamedNode(gameObject, AVATAR_HOLDER_OBJECT_NAME)); }
            // The setter lets a subclass point the holder at a different transform, so later
            // lookups skip the search.
            set { _avatarHolder = value; }
        }

        protected Transform AvatarDuplicateHolder
        {
            get { return _avatarDuplicateHolder ?? (_avatarDuplicateHolder = GameObjectUtils.FindStartsWithNamedNode(gameObject, AVATAR_DUPLICATE_HOLDER_OBJECT_NAME)); }
            set { _avatarDuplicateHolder = value; }
        }

        public GameObject BoxInstance { get { return _boxInstance; } }

        /// <summary>
        /// Hides only the GameObject that carries the Animator, not this component's GameObject.
        /// </summary>
        public void HideBox()
        {
            GameObjectUtils.SafeSetActive(Animator.gameObject, false);
        }

        public void ShowBox()
        {
            GameObjectUtils.SafeSetActive(Animator.gameObject, true);
        }

        /// <summary>
        /// A null item is ignored and the current content stays; otherwise the old content is
        /// destroyed before the new item takes its place.
        /// </summary>
        public void LoadItemIntoBox(GameObject item)
        {
            if (item == null)
            {
                return;
            }
            if (_contentInstance != null)
            {
                Destroy(_contentInstance);
            }
            Reparent(item, AvatarHolder);
            _contentInstance = item;
        }

        /// <summary>
        /// A null box is ignored; the previous box is destroyed and the new one becomes owned by
        /// this component.
        /// </summary>
        public virtual void LoadBox(GameObject boxObject, Transform parent = null)
        {
            if (boxObject == null)
            {
                return;
            }

            if (_boxInstance != null)
            {
                Destroy(_boxInstance);
            }

            _boxInstance = boxObject;
            Reparent(_boxInstance, parent ?? transform);
            InnerLoadBox();
        }


        /// <summary>
        /// Runs after the new box has been parented and placed, so overrides can rely on Animator
        /// and the loaded box.
        /// </summary>
        protected virtual void InnerLoadBox()
        {

        }


        /// <summary>
        /// Setting the parent keeps the world pose, so scale, position and rotation are then reset
        /// to put the target exactly at the parent's origin.
        /// </summary>
        private void Reparent(GameObject target, Transform parent)
        {
            target.transform.parent = parent;
            target.transform.localScale = Vector3.one;
            var localTransform = target.transform;
            var zeroVector = Vector3.zero;
            target.transform.localPosition = zeroVector;

            localTransform.localEulerAngles = zeroVector;
        }
    }
}
