/*
 * Types text into a UI Text one character at a time and resolves a promise when the last character
 * is shown. Title and subtitle each have their own target component but share one per-character
 * delay.
 */
using System.Collections;
using RSG;
using UnityEngine;
using UnityEngine.UI;

public class TextAnimator : MonoBehaviour
{
    [SerializeField] private Text _titleText;
    [SerializeField] private Text _subtitleText;
    [SerializeField] private float _charDelayDuration = 1;

    public IPromise AnimateTitle(string title)
    {
        var promise = new Promise();
        StartCoroutine(Process(title, _titleText, promise));
        return promise;
    }

    public IPromise AnimateSubtitle(string text)
    {
        var promise = new Promise();
        StartCoroutine(Process(text, _subtitleText, promise));
        return promise;
    }

    /// <summary>
    /// Characters are appended to whatever text the component already holds. With a delay of 1 and
    /// "abc", the promise resolves about 3 seconds later. For an empty string, the promise is
    /// resolved before StartCoroutine returns.
    /// </summary>
    private IEnumerator Process(string text, Text textComponent, Promise promise)
    {
        foreach (var nextChar in text)
        {
            textComponent.text += nextChar;
            yield return new WaitForSeconds(_charDelayDuration);
        }

        promise.Resolve();
    }
}
