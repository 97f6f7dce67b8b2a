/*
 * Serializable moral levels; numeric values follow declaration order, so Overjoyed is 5.
 */
using System;

namespace BoardKings.PopulationMoral
{
    [Serializable]
    public enum PopulationMoralType
    {
        Satisfied,
        Apathetic,
        Worried,
        Upset,
        Angry,
        Overjoyed
    }
}
