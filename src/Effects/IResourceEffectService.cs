namespace BoardKings.Effects
{
    /// <summary>
    /// Plays the resource effects of resource indications; it works once created.
    /// </summary>
    public interface IResourceEffectService
    {
    }
}
