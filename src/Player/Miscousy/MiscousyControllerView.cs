/*
 * Shows short-lived speech bubbles on the main UI canvas. Bubbles come from a pool built from the
 * serialized prefab. Each bubble is parented to the canvas and placed at the canvas point that
 * matches a world position seen by the main game camera. It goes back to the pool after 0.3
 * seconds. Initialize must run before ShowBubble, since it stores the canvas and creates the pool.
 */
using System.Collections;
using BoardKings.GameCamera;
using BoardKings.GUI.UICanvas;
using UnityEngine;
using strange.extensions.mediation.impl;

namespace BoardKings.Player.Miscousy
{
    public class MiscousyControllerView : View
    {
        [SerializeField]
        private GameObject miscousyPrefab;

        private const float TIME_TO_SHOW_BUBBLE = 0.3f;

        private FastPool _miscousyPool;

        private IMainUICanvas _uiCanvas;

        public void Initialize(IMainUICanvas uiCanvas)
        {
            _uiCanvas = uiCanvas;
            InitializePool();
        }

        public void ShowBubble(Vector3 position)
        {
            // Each call runs its own coroutine, so several bubbles can be visible at once.
            StartCoroutine(ShowBubbleCorutine(position));
        }

        private IEnumerator ShowBubbleCorutine(Vector3 position)
        {
            GameObject bubble = _miscousyPool.FastInstantiate(null);
            // Parenting with worldPositionStays false keeps the local layout; the anchored
            // position set next decides where the bubble appears.
            bubble.transform.SetParent(_uiCanvas.Canvas.transform, false);
            (bubble.transform as RectTransform).anchoredPosition = _uiCanvas.GetCanvasPosition(RootCamera.MainGameCamera, position);

            // The bubble stays for TIME_TO_SHOW_BUBBLE seconds, then returns to the pool for
            // reuse.
            yield return new WaitForSeconds(TIME_TO_SHOW_BUBBLE);
            _miscousyPool.FastDestroy(bubble);
        }

        private void InitializePool()
        {
            _miscousyPool = FastPoolManager.CreatePool(miscousyPrefab, true, 0, 0);
            _miscousyPool.NotificationType = PoolItemNotificationType.None;
            _miscousyPool.ParentOnCache = true;
        }
    }
}
