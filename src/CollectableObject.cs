/*
 * Marks an object as collected when it is clicked. Init stores an optional callback and clears the
 * flag; WaitToCollect lets a coroutine wait until a click sets it.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

public class CollectableObject : MonoBehaviour, IEventSystemHandler, IPointerClickHandler {

    private Action _calBack;
    public bool IsCollected;

    public void Init(Action calBack = null) {
        _calBack = calBack;
        ResetTrigger();
    }

    public void ResetTrigger() {
        IsCollected = false;
    }

    public IEnumerator WaitToCollect() {
        // Yields once per frame until a click sets the flag; it finishes at once if the flag is
        // already set.
        while (!IsCollected) {
            yield return null;
        }
    }

    public void OnPointerClick(PointerEventData eventData) {
        print("CollectableObject");
        IsCollected = true;
        if (_calBack != null) {
            _calBack();
        }
    }
}
