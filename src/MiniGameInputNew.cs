/*
 * Holds an input gate: WaitTillInputSacces clears the flag and yields each frame until
 * OnPointerDown, received through the Unity EventSystem, sets it again. Awake hides the object at
 * startup.
 */
using UnityEngine.EventSystems;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MiniGameInputNew : MonoBehaviour, IPointerDownHandler
{

    private bool isInputSacces;
    public Action<float> OnValueChanged;

    public void Awake()
    {
        gameObject.SetActive(false);
    }

    public IEnumerator WaitTillInputSacces()
    {
        isInputSacces = false;
        while (!isInputSacces)
            yield return null;

    }


    public void OnPointerDown(PointerEventData eventData)
    {
        isInputSacces = true;
    }
}
