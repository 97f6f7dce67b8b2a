/*
 * Switches a steal tile's text between two child looks and toggles a separate effect object. Init
 * puts it in the closed look with the effect off. After that, callers flip the look with the open
 * and close methods, and IsOpen mirrors the last one chosen.
 */
using UnityEngine;

namespace BoardKings.Layouts.Extras
{
    /// <summary>
    /// The text of a steal tile, with its open and closed looks and its effect.
    /// </summary>
    public class TileTextSteal : BaseTileExtars
    {
        [SerializeField] private GameObject _openState;
        [SerializeField] private GameObject _closedState;
        [SerializeField] private GameObject _fx;

        public bool IsOpen { get; private set; }

        public void Init()
        {
            SetStealStateClose();
            ActivateFX(false);
        }

        public void SetStealStateOpen()
        {
            SetState(true);
        }

        public void SetStealStateClose()
        {
            SetState(false);
        }

        public void ActivateFX(bool active)
        {
            if (_fx != null)
            {
                _fx.SetActive(active);
            }
        }

        private void SetState(bool isOpen)
        {
            // IsOpen is set even when neither look object is assigned, so it always reflects the
            // last call.
            IsOpen = isOpen;
            if (_openState != null)
            {
                _openState.SetActive(isOpen);
            }
            if (_closedState != null)
            {
                _closedState.SetActive(!isOpen);
            }
        }
    }
}
