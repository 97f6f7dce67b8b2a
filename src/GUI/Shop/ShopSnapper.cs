/*
 * Holds a shop section type set in the inspector.
 */
using UnityEngine;
using BoardKings.Utils.GUI;

namespace BoardKings.GUI.Shop
{
    public class ShopSnapper : MonoBehaviour
    {
        public ShopSectionType SnapType;
    }
}
