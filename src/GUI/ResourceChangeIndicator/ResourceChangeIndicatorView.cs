/*
 * Owns pools for indicator popups and for icon objects, and spaces out popups requested at the
 * same world position. ShowIndication compares the current time with the last scheduled popup
 * time. A repeat at the same position within 0.5 seconds waits in a coroutine until 0.5 seconds
 * after the previous popup, and any other request shows at once. Each popup comes from the pool,
 * is set up with the canvas and a pivot, and goes back to the pool when it signals it is
 * recyclable. Initialize must run before the first popup, since Setup receives the stored canvas.
 */
using System.Collections;
using MideRel;
using MideRel.Utils;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace BoardKings.GUI.ResourceChangeIndicator
{
    public class ResourceChangeIndicatorView : View
    {
        [SerializeField] private ResourceChangeIndicatorController _popupPrefab;
        [SerializeField] private Transform _scorePivotTransform;
        [SerializeField] private Transform _gemPivotTransform;

        [SerializeField] private Sprite _populationIconOutlined;
        
        private FastPool _popupPool;
        private float _lastPopupTime;

        private Vector3 _lastWorldPosition = Vector3.zero;

        private FastPool _iconToBalancePool;

        private UICanvas.IMainUICanvas _canvas;

        /// <summary>
        /// A temporary icon object built from the outlined sprite seeds the icon pool under this
        /// transform, then is destroyed.
        /// </summary>
        protected override void Awake()
        {
            _popupPool = new FastPool(_popupPrefab.gameObject);

            var resourceChangeIconTobalance = new ResourceChangeIconToBalance(_populationIconOutlined);
            _iconToBalancePool = new FastPool(resourceChangeIconTobalance.IconGameObject, transform);
            Destroy(resourceChangeIconTobalance.IconGameObject);
        }

        public void Initialize(UICanvas.IMainUICanvas canvas)
        {
            _canvas = canvas;
        }

        public void ShowIndication(ResourceType type, long amount, Vector3 worldPosition, float scale, Color color, bool isOnTutorial = false)
        {
            // Worked example: the last popup was at 10.0 and a request comes at 10.2 for the same
            // position, so delay is 0.3 and the popup is scheduled for 10.5. A third request at
            // 10.3 gives -0.2 since the last, delay 0.7, and a popup scheduled for 11.0.
            float timeSinceLastPopup = Time.time - _lastPopupTime;
            float delay = 0.5f - timeSinceLastPopup;

            // Unity's Vector3 == treats points that are very close as equal. A different position
            // always shows at once, whatever the timing.
            if (_lastWorldPosition == worldPosition && delay > 0)
            {
                // Stores the scheduled show time, not the request time, so the next repeat queues
                // 0.5 seconds after this one.
                _lastPopupTime = Time.time + delay;
                StartCoroutine(CreatePopupDelayed(type, amount, worldPosition, delay, scale, color, isOnTutorial));
            }
            else
            {
                _lastPopupTime = Time.time;
                CreatePopup(type, amount, worldPosition, scale, color, isOnTutorial);
            }

            _lastWorldPosition = worldPosition;
        }

        private IEnumerator CreatePopupDelayed(ResourceType type, long amount, Vector3 worldPosition, float delay, float scale, Color color, bool isOnTutorial = false)
        {
            yield return new WaitForSeconds(delay);
            CreatePopup(type, amount, worldPosition, scale , color, isOnTutorial);
        }

        private void CreatePopup(ResourceType type, long amount, Vector3 worldPosition, float scale, Color color, bool isOnTutorial = false)
        {
            var indicatorPopup = _popupPool.FastInstantiate<ResourceChangeIndicatorController>(transform);
            // During the tutorial the gem pivot is the balance target, otherwise the score pivot.
            var balancePivotTransform = isOnTutorial ? _gemPivotTransform : _scorePivotTransform;
            indicatorPopup.Setup(type, amount, worldPosition, _canvas, balancePivotTransform, scale, color, _iconToBalancePool);
            
            // RecycleThePopup removes this listener again, so a reused popup gains one listener
            // per use instead of piling them up.
            indicatorPopup.OnIsRecycleable.AddListener(RecycleThePopup);
        }

        private void RecycleThePopup(ResourceChangeIndicatorController popupToRecycle)
        {
            popupToRecycle.OnIsRecycleable.RemoveListener(RecycleThePopup);
            _popupPool.FastDestroy(popupToRecycle.gameObject);
        }
    }
}
