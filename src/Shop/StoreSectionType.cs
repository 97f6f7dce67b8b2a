/*
 * Store sections by package kind, with None as the zero value.
 */
namespace BoardKings.Shop
{
    public enum StoreSectionType
    {
        None,
        GemPackagesSection,
        RollPackagesSection,
        CoinPackagesSection,
        BundlePackagesSection
    }
}
