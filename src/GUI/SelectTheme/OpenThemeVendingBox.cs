/*
 * Each sequence method sets the select button's visibility, fires one animator trigger and returns
 * a promise. A coroutine resolves that promise after the step's configured seconds, not when the
 * animation ends. Show also activates the box, and both click handlers pass the box's ThemeId to
 * their signals.
 */
using System.Collections;
using BoardKings.Gatcha;
using BoardKings.Utils;
using RSG;
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.GUI.SelectTheme
{
    /// <summary>
    /// A theme box of the select-theme screen: it shows, opens to present its theme, closes and
    /// hides on its animator, each step resolving after its configured length. Clicks report the
    /// box's theme id.
    /// </summary>
    public class OpenThemeVendingBox : BaseVendingMachineBox
    {
        /// <summary>
        /// Trigger names are hashed once, so each step calls SetTrigger with an int.
        /// </summary>
        private static readonly int ShowHash = Animator.StringToHash("Show");
        private static readonly int OpenHash = Animator.StringToHash("Open");
        private static readonly int CloseHash = Animator.StringToHash("Close");
        private static readonly int HideHash = Animator.StringToHash("Hide");

        [SerializeField] private GameObject _selectThemeButton;
        /// <summary>
        /// The seconds each step's promise waits before resolving. Changing an animation clip's
        /// length does not change these values.
        /// </summary>
        [SerializeField] private float _showDuration = 0.5f;
        [SerializeField] private float _openDuration = 1f;
        [SerializeField] private float _closeDuration = 0.5f;
        [SerializeField] private float _hideDuration = 0.5f;

        public readonly Signal<byte> OnBoxClick = new Signal<byte>();
        public readonly Signal<byte> OnSelectThemeClick = new Signal<byte>();

        public byte ThemeId { get; set; }

        public IPromise ShowSequence()
        {
            gameObject.SafeSetActive(true);
            _selectThemeButton.SafeSetActive(false);
            return PlayStep(ShowHash, _showDuration);
        }

        /// <summary>
        /// The select button appears only for an interactive opening.
        /// </summary>
        public IPromise OpenSequence(bool isInteractive)
        {
            _selectThemeButton.SafeSetActive(isInteractive);
            return PlayStep(OpenHash, _openDuration);
        }

        public IPromise CloseSequence()
        {
            _selectThemeButton.SafeSetActive(false);
            return PlayStep(CloseHash, _closeDuration);
        }

        public IPromise HideSequence()
        {
            _selectThemeButton.SafeSetActive(false);
            return PlayStep(HideHash, _hideDuration);
        }

        public void BoxClicked()
        {
            OnBoxClick.Dispatch(ThemeId);
        }

        public void SelectThemeClicked()
        {
            OnSelectThemeClick.Dispatch(ThemeId);
        }

        private IPromise PlayStep(int triggerHash, float duration)
        {
            // Without an Animator no trigger fires, yet the promise still resolves after the
            // duration, so callers chaining steps carry on.
            if (Animator != null)
            {
                Animator.SetTrigger(triggerHash);
            }

            var promise = new Promise();
            // The wait runs as a coroutine on this MonoBehaviour. Unity stops its coroutines when
            // the object is deactivated, and cannot start one on an inactive object, so in those
            // cases the promise stays pending.
            StartCoroutine(ResolveAfter(promise, duration));
            return promise;
        }

        private static IEnumerator ResolveAfter(Promise promise, float duration)
        {
            yield return new WaitForSeconds(duration);
            promise.Resolve();
        }
    }
}
