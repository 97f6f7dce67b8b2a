namespace BoardKings.Layouts.Extras
{
    /// <summary>
    /// The text shown on a vending machine tile.
    /// </summary>
    public class TileTextGacha : BaseTileExtars
    {
    }
}
