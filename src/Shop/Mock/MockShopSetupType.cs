/*
 * Serializable choices of mock shop configuration.
 */
using System;

namespace BoardKings.Shop.Mock
{
    [Serializable]
    public enum MockShopSetupType
    {
        Default,
        DefaultOdd,
        BundlesTestB,
        BundlesTestC
    }
}
