/*
 * Enumerates the four analytics destinations the code can name, MixPanel first.
 */
namespace BoardKings.Analytics
{
    public enum AnalyticType
    {
        MixPanel,
        Facebook,
        Appsflyer,
        Jdp
    }
}
