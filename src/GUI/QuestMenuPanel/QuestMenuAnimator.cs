/*
 * Plays the quest menu's entrance sequence. InitializeQuestItems stores the item list, resets the
 * divider animator and sends every item the Hide trigger. AnimateItems later runs a coroutine that
 * sends Appear to each item in turn and, after its own delay, to the divider. InitializeQuestItems
 * must run first, since the coroutine reads the stored list. Reset moves the item holder back to
 * the centre anchor horizontally.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BoardKings.GUI.QuestMenuPanel
{
    public class QuestMenuAnimator : MonoBehaviour
    {
        private static readonly int HideHash = Animator.StringToHash("Hide");
        private static readonly int AppearHash = Animator.StringToHash("Appear");
        
        [SerializeField]
        private float _itemAnimationStartDelay;
        
        [SerializeField]
        private float _itemAnimationDivDelay;

        [SerializeField]
        private float _itemAnimationInterval;

        [SerializeField]
        private Animator _divAnimator;

        [SerializeField]
        private float _dependancyShowdownDuration;

        [SerializeField]
        private float _dependancyShowdownStartDelay;

        [SerializeField]
        private float _dependancyShowdownLevelOffset;

        [SerializeField]
        private AnimationCurve _dependancyShowdownCurve;

        [SerializeField]
        private RectTransform _questItemHolder;

        [SerializeField]
        private RectTransform _centerAnchor;

        [SerializeField]
        private RectTransform _rightAnchor;

        [SerializeField]
        private RectTransform _leftAnchor;

        private float _leftShowdownEdge;
        private float _middleShowdownEdge;
        private float _rightShowdownEdge;
                
        private List<QuestMenuRegularItem> _items;

        private float Width => (_rightAnchor.position.x - _leftAnchor.position.x) + (_rightAnchor.position.x - _leftAnchor.position.x) * _dependancyShowdownLevelOffset;
        
        public void Reset()
        {
            // Only x changes; y and z are kept from the holder's current position.
            _questItemHolder.position = new Vector3(_centerAnchor.position.x, _questItemHolder.position.y, _questItemHolder.position.z);
        }
        
        public void InitializeQuestItems(List<QuestMenuRegularItem> items)
        {
            _items = items;

            _divAnimator.Rebind();
            
            for (var i = 0; i < items.Count; i++)
            {
                items[i].ItemAnimator.SetTrigger(HideHash);
            }
        }
        
        public void HideDiv()
        {
            _divAnimator.SetTrigger(HideHash);
        }
        
        public void AnimateItems()
        {
            StartCoroutine(AnimateItemsRoutine());
        }

        private IEnumerator AnimateItemsRoutine()
        {
            // With no items nothing animates, including the divider.
            if (_items.Count == 0)
            {
                yield break;
            }

            yield return new WaitForSeconds(_itemAnimationStartDelay);
            
            // The divider runs in its own coroutine so that its delay overlaps the item loop
            // instead of adding to it.
            StartCoroutine(AnimateDivRoutine());
            
            // Item i appears at the start delay plus i times the interval. For example, 0.5 s and
            // 0.1 s put three items at 0.5, 0.6 and 0.7 s, and the divider appears at 0.5 s plus
            // its own delay.
            for (var i = 0; i < _items.Count; i++)
            {
                _items[i].ItemAnimator.SetTrigger(AppearHash);
                yield return new WaitForSeconds(_itemAnimationInterval);
            }
        }

        private IEnumerator AnimateDivRoutine()
        {
            yield return new WaitForSeconds(_itemAnimationDivDelay);
            
            _divAnimator.SetTrigger(AppearHash);
        }
    }
}
