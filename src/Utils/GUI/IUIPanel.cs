namespace BoardKings.Utils.GUI
{
    /// <summary>
    /// A panel that LazyUILoader opens and closes itself, passing on the request's context.
    /// </summary>
    public interface IUIPanel
    {
        void Open(object context);
        void Close(object context);
    }
}
