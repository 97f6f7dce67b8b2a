/*
 * Tags an object with a GUID ID. The ID is created on the editor's Reset only when it is empty,
 * unless a reset is forced.
 */
using UnityEngine;
using System;

public class AutomationTestObject : MonoBehaviour
{
    [HideInInspector] public string ID;

    public void ResetID(bool forceReset = false)
    {
        if (forceReset || String.IsNullOrEmpty(ID))
        {
            ID = Guid.NewGuid().ToString();
        }
    }

    private void Reset()
    {
        ResetID();
    }
}
