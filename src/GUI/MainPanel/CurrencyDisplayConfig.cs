/*
 * Serializable pair linking a currency display type to a target GameObject.
 */
using UnityEngine;
using System;

namespace BoardKings.GUI.MainPanel
{
    [Serializable]
    public class CurrencyDisplayConfig
    {
        public CurrencyDisplayType Type;
        public GameObject Target;
    }
}
