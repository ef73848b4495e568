/// <summary>
/// Banner placement values, with TOP as 0 and BOTTOM as 1.
/// </summary>
public enum BannerPosition
{
    TOP = 0,
    BOTTOM = 1,
}
