/*
 * Exposes the value of the Slider on the same object, looking the component up on first access and
 * caching it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.MiniGames.PiggyBank.UI
{
    [RequireComponent(typeof(Slider))]
    public class MiniGamePiggyBankSlider : MonoBehaviour
    {
        private Slider _slider;

        private Slider Slider
        {
            get
            {
                // RequireComponent guarantees a Slider exists, so the lookup runs only once, on
                // first access.
                if (_slider == null)
                {
                    _slider = GetComponent<Slider>();
                }

                return _slider;
            }
        }

        public float Value
        {
            get { return Slider.value; }
            set { Slider.value = value; }
        }
    }
}
