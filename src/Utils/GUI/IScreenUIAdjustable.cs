namespace Utils.GUI
{
    /// <summary>
    /// UI that fits itself to the screen's aspect ratio.
    /// </summary>
    public interface IScreenUIAdjustable
    {
        void AdjustUIToScreenSize(ICanvasScreenManager canvasScreenManager);
    }
}
