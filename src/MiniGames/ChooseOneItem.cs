/*
 * One selectable choose-one item. Init can replace its body with a copy of a box prefab and wraps
 * that copy's data in a ChooseOneItemBody. Clicks report the item back through the select callback
 * unless input is locked. Trigger, result and inner-object calls work through that body and do
 * nothing when there is none.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;
using System.Collections;

namespace MiniGames {
public class ChooseOneItem : MonoBehaviour, IEventSystemHandler, IPointerClickHandler {

    public Transform BodyHolder;
    public bool ResultValue;
    
    private Action<ChooseOneItem> _onSelect;
    public ChooseOneItemBody _bodyCtrl;

    private int _index;
    private bool _isInputLocked;

    public int Index {
        get {
            return _index;
        }
    }

    public void Init(int index, Action<ChooseOneItem> onSelect, ChooseOneBoxData bodyFab) {
        _onSelect = onSelect;
        _index = index;

        // With no prefab, the existing children and _bodyCtrl are kept as they are.
        if (bodyFab != null) {
            // Earlier bodies are cleared so that only one body sits under BodyHolder.
            MiniGameHelper.ClearChilds(BodyHolder);
            GameObject body = Instantiate(bodyFab.gameObject, BodyHolder.position, BodyHolder.rotation, BodyHolder);
            body.transform.localScale = Vector3.one;
            ChooseOneBoxData data = body.GetComponent<ChooseOneBoxData>();
            // The new body component points at the ChooseOneBoxData of the spawned copy, not the
            // prefab's.
            _bodyCtrl = body.AddComponent<ChooseOneItemBody>();
            _bodyCtrl.Data = data;
        }
    }

    public void SetResult(bool isHigh) {
        ResultValue = isHigh;
        ActivateInnerObjectByResult(isHigh);
    }

    public void OnPointerClick(PointerEventData eventData) {
        if (!_isInputLocked) {
            // The item passes itself, so the receiver can read its Index and ResultValue.
            _onSelect?.Invoke(this);
        }
    }

    public void SetInputLock(bool isLocked) {

        _isInputLocked = isLocked;
    }

    public IEnumerator ActivateTrigger(string name, bool playParalel = false, float value = 0) {

        if (_bodyCtrl != null) {
            yield return StartCoroutine(MiniGameHelper.ActivateTrigger(_bodyCtrl.Data.Anim, name, playParalel, value));
        }
    }

    public void ActivateInnerObjectByResult(bool isResultIsHeigh) {

        if (_bodyCtrl != null) {
            _bodyCtrl.Data.SwitchableObject.Switch(isResultIsHeigh);
        }
    }

    /// <summary>
    /// Returns the body's object holder, or null when no body has been set up.
    /// </summary>
    public GameObject TryGetInnerObject() {

        if (_bodyCtrl != null) {
            return _bodyCtrl.Data.ObjectHolder.gameObject;
        }
        return null;
    }
}
}
