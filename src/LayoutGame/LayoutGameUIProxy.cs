/*
 * Holds references to the parts of the loaded UI prefab: input, indicator and progress bubble.
 */
using UnityEngine;
using MiniGames;

namespace BoardKings.LayoutGame
{
    public class LayoutGameUIProxy : MonoBehaviour
    {
        public MiniGameInputNew Input;
        public UiIndicatorSinPoint Indicator;
        public LayoutGameBubble Bubble;
    }
}
