namespace BoardKings.Layouts.Tool
{
    /// <summary>
    /// Something of the layout tool that can be selected and is then drawn highlighted.
    /// </summary>
    public interface IGizmoActiveSelection
    {
    }
}
