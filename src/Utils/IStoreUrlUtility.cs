namespace BoardKings.Utils
{
    public interface IStoreUrlUtility
    {
        /// <summary>
        /// The game's page in the store of the platform it runs on.
        /// </summary>
        string GetPlatformStoreUrl();
    }
}
