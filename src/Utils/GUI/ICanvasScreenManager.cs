namespace Utils.GUI
{
    public interface ICanvasScreenManager
    {
        /// <summary>
        /// At least 1; above 1 when the screen is narrower than the reference resolution.
        /// </summary>
        float GoldenAspectRatio { get; }
        float TopPadding { get; }
    }
}
