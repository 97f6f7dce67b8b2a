/*
 * Kinds of building upgrade animation, covering creation, upgrades, dependency upgrades, and
 * landmark creation, updates and reverts.
 */
namespace BoardKings.Building
{
    public enum UpgradeAnimationType
    {
        Creation,
        LandmarkCreation,
        LandmarkRevertToEmpty,
        LandmarkUpdate,
        Upgrade,
        LandmarkRevertToBuilding,
        DependencyUpgrade,
        UpgradeToLandmark
    }
}
