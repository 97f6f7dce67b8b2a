/*
 * An effect with its GameObject and Initialize and CleanUp calls.
 */
using UnityEngine;

namespace BoardKings.Effects
{
    public interface IEffect
    {
        GameObject GameObject { get; }

        void CleanUp();

        void Initialize();
    }
}
