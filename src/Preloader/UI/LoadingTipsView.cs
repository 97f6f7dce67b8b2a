/*
 * Unity view that writes a tip string into its assigned Text component.
 */
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Preloader.UI
{
    public class LoadingTipsView : View
    {
        [SerializeField]
        private Text _tipText;

        public void UpdateTip(string tip)
        {
            _tipText.text = tip;
        }
    }
}
