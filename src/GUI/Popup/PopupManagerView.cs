/*
 * Loads popup prefabs from Resources, keeps one instance per popup type, and shows popups one at a
 * time in request order. LoadPopup gets or creates the instance, refuses a type already in the
 * queue, stores the context and parents the popup to a canvas chosen by priority. It shows the
 * popup at once only when the queue was empty, and otherwise marks it as queued. Each close
 * removes the head of the queue and shows the next popup, or dispatches PopupQueueEmptiedSignal
 * when none remain. Initialize supplies the main canvas and the logger used for load failures.
 */
using System.Collections.Generic;
using MideRel.Extensions;
using MideRel.Logs;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.GUI.Popup
{
    public class PopupManagerView : View
    {
        public readonly Signal PopupQueueEmptiedSignal = new Signal();

        [SerializeField] private Canvas _popupCanvas;
        
        private Canvas _mainCanvas;
        private List<PopupView> popupQueue = new List<PopupView>();
        /// <summary>
        /// Instances stay here after closing and are reused for later requests of the same type.
        /// </summary>
        private Dictionary<PopupType, PopupView> popupCache = new Dictionary<PopupType, PopupView>();
        private IJellyLogger _logger;

        public int QueueCount
        {
            get
            {
                return popupQueue.Count;
            }
        }
        
        public void Initialize(Canvas mainCanvas, IJellyLogger logger)
        {
            _mainCanvas = mainCanvas;
            _logger = logger;
        }

        public PopupView LoadPopup(PopupType popupType, PopupPriorityType priority, string triggerName, object context)
        {
            PopupView popupInstance;
            if (!popupCache.TryGetValue(popupType, out popupInstance))
            {
                popupInstance = InstantiatePopup(popupType);
                if (popupInstance == null)
                {
                    return null;
                }
                // TriggerName is set only when the instance is first created, so later requests
                // with another trigger name keep the first one.
                popupInstance.TriggerName = triggerName;
                popupCache.Add(popupType, popupInstance);
            }
            
            // A type already queued is not queued twice, and keeps the context it was queued with.
            if (popupQueue.Contains(popupInstance))
            {
                return null;
            }

            // The context is replaced on every request that queues the popup, even for a cached
            // instance.
            popupInstance.Context = context;

            popupQueue.Add(popupInstance);

            ApplyPopupPriority(popupInstance, priority);
            // Closing the popup advances the queue through HandlePopupQueue.
            popupInstance.RegisterOnClose(HandlePopupQueue);
            
            // A count above one means another popup is showing ahead of this one. Example: A is
            // showing and B is requested, so the queue is [A, B] and B is marked IsQueued; when A
            // closes, B is shown.
            if(popupQueue.Count > 1) 
            {
                popupInstance.IsQueued = true;
            }
            else 
            {
                popupInstance.ShowPopup();
            }
            
            return popupInstance;
        }

        private void ApplyPopupPriority(PopupView popupInstance, PopupPriorityType priority)
        {
            Canvas canvasToUse = _popupCanvas;
            // Regular priority uses the main canvas when one was given; any other priority, or a
            // missing main canvas, uses this view's own popup canvas.
            if (_mainCanvas != null && priority == PopupPriorityType.Regular)
            {
                canvasToUse = _mainCanvas;
            }
            popupInstance.transform.SetParent(canvasToUse.transform, false);
        }
        
        private PopupView InstantiatePopup(PopupType popupType)
        {
            PopupView popupInstance;
            // The path is built from the enum name, so PopupType.LevelUp loads
            // Popup/Popup_LevelUp.
            string path = "Popup/Popup_" + popupType;
            Object loadedPrefab = Resources.Load(path);
            if (loadedPrefab == null)
            {
                _logger.Log("Failed to load popup template from Resources: " + path, LogLevelType.Error);
                return null;
            }

            GameObject instantiatedGameObject = Instantiate(loadedPrefab) as GameObject;
            if (instantiatedGameObject == null)
            {
                _logger.Log("Failed to instantiate popup template from Resources: " + path, LogLevelType.Error);
                return null;
            }
            // GetComponent yields null when the prefab has no PopupView, which LoadPopup treats
            // the same as a load failure.
            popupInstance = instantiatedGameObject.GetComponent<PopupView>();
            return popupInstance;
        }

        private void HandlePopupQueue()
        {
            // Removes the first entry, the popup that was being shown.
            popupQueue.PopFirst();
            
            if (!popupQueue.IsNullOrEmpty())
            {
                popupQueue[0].ShowPopup();
            }
            else
            {
                PopupQueueEmptiedSignal.Dispatch();
            }
        }
    }
}
