/*
 * Abstract Unity base for mini-game UI indicators: subclasses take difficulty, indicator data and
 * an input receiver through Init, run through an IEnumerator from Activate, and report a float
 * result.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MiniGames
{
    abstract public class BaseUiIndicator : MonoBehaviour, IUIIndicator
    {
        abstract public void Init(MiniGameDificaltiProgression dificaltyProgressionData, MiniGameUiIndicatorData indicatorData,
                                     MiniGameInputNew inputReciver);
        abstract public float GetResalt();
        abstract public IEnumerator Activate();
        abstract public void Stop();
        abstract public void Show();
        abstract public void Hide();
    }
}
