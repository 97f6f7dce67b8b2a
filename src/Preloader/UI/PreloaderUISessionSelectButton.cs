/*
 * When clicked, invokes a serializable UnityEvent with the session type set in the inspector, so
 * listeners wired in the scene learn which session the button stands for.
 */
using System;
using BoardKings.Game;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace BoardKings.Preloader.UI
{
    public class PreloaderUISessionSelectButton : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField]
        private BKSessionType _sessionType;
        
        [SerializeField]
        private SessionSelectEvent _onClickEvent;
        
        [Serializable]
        public class SessionSelectEvent : UnityEvent<BKSessionType> { }
        
        public void OnPointerClick(PointerEventData e)
        {
            _onClickEvent.Invoke(_sessionType);
        }
    }
}
