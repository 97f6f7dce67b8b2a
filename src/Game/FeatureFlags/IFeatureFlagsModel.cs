/*
 * Settable feature switches, mostly bools plus two int values. UpdateFromConfiguration is a
 * separate call that sets them from configuration.
 */
namespace BoardKings.Game.FeatureFlags {
  public interface IFeatureFlagsModel {
    bool NoAdmin { get; set; }
    bool PreloadingAnalytics { get; set; }
    bool MaxCamera { get; set; }
    bool CheckConnectivityWithPing { get; set; }
    int InitialLookAhead { get; set; }
    bool WaitForInitialBuildings { get; set; }
    bool SkipSmartPreload { get; set; }
    bool IsAbleToClickOnBuildingToShowLandmarks { get; set; }
    int FacebookLoginRetriesBeforeUsingCached { get; set; }

    void UpdateFromConfiguration();
  }
}
