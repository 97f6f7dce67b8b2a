/*
 * Inspector-editable pairing of a population moral type with the bunny sprite shown for it.
 */
using BoardKings.PopulationMoral;
using UnityEngine;

namespace BoardKings.GUI
{
    [System.Serializable]
    public class BunnyMoralSprite
    {
        public PopulationMoralType MoralType;
        public Sprite BunnyEmotion;
    }
}
