/*
 * Drives the four background layers behind the train. LoopInDirection sets each layer's scroll
 * speed to its serialized speed times a signed direction multiplier, and ChangeThemeEffect passes
 * the same skin and immediate flag to all four layers. Visibility toggles the whole GameObject.
 */
using BoardKings.Effects;
using UnityEngine;

namespace BoardKings.TrainSystem
{
    public class TrainScenary : MonoBehaviour
    {
        private const string SPEED_SHADER_PARAMETER = "_Speed";

        [SerializeField] private BGEffectDriver _limbo = null;
        [SerializeField] private BGEffectDriver _frontParallax = null;
        [SerializeField] private BGEffectDriver _nearRearParallax = null;
        [SerializeField] private BGEffectDriver _farRearParallax = null;

        /// <summary>
        /// These are the base speeds for each layer; with the defaults, the front parallax runs
        /// about 14 times faster than the other layers (10 against 0.7).
        /// </summary>
        [SerializeField] private float _frontParallaxSpeed = 10f;
        [SerializeField] private float _nearRearParallaxSpeed = 0.7f;
        [SerializeField] private float _farRearParallaxSpeed = 0.7f;
        [SerializeField] private float _limboFloorSpeed = 0.7f;


        public bool IsVisible
        {
            get
            {
                return gameObject.activeSelf;
            }
            set
            {
                gameObject.SetActive(value);
            }
        }

        public void LoopInDirection(TrainDirectionType direction)
        {
            // TrainUtil turns the direction into an int; with the default speeds, a multiplier of
            // -1 gives the front parallax -10 and the limbo floor -0.7.
            int directionModifier = TrainUtil.GetIntDirection(direction);

            _limbo.SetSpeed(directionModifier * _limboFloorSpeed);
            _frontParallax.SetSpeed(directionModifier * _frontParallaxSpeed);
            _nearRearParallax.SetSpeed(directionModifier * _nearRearParallaxSpeed);
            _farRearParallax.SetSpeed(directionModifier * _farRearParallaxSpeed);
        }

        public void ChangeThemeEffect(ScriptableBGData skinData, bool immediate = false)
        {
            _limbo.ChangeThemeEffect(skinData, immediate);
            _frontParallax.ChangeThemeEffect(skinData, immediate);
            _nearRearParallax.ChangeThemeEffect(skinData, immediate);
            _farRearParallax.ChangeThemeEffect(skinData, immediate);
        }

        public Vector3 WorldPosition
        {
            get
            {
                return transform.position;
            }
            set
            {
                transform.position = value;
            }
        }
    }
}
