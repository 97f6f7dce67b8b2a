/*
 * Shows a press effect for two seconds each time OnPress is called, and keeps it hidden from
 * Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FxButtonPress : MonoBehaviour
{

    public GameObject FxPress;
    private void Start()
    {
        if (FxPress != null)
        {
            FxPress.SetActive(false);
        }
    }

    public void OnPress()
    {
        if (FxPress != null)
        {
            FxPress.SetActive(false);
        }

        if (FxPress != null)
        {
            FxPress.SetActive(true);

            // Stopping the pending timer first gives a quick second press its own full two
            // seconds.
            StopAllCoroutines();
            StartCoroutine(WaitToDesActivate());
        }
    }



    IEnumerator WaitToDesActivate()
    {

        yield return new WaitForSeconds(2);

        FxPress.SetActive(false);

    }

}
