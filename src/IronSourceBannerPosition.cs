/// <summary>
/// Banner positions with explicit values 1 and 2, so default(IronSourceBannerPosition) is 0 and
/// names no member.
/// </summary>
public enum IronSourceBannerPosition
{
    TOP = 1,
    BOTTOM = 2
}
