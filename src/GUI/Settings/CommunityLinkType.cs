/*
 * Community link targets: Facebook, Instagram and Twitter.
 */
namespace BoardKings.GUI.Settings {
  public enum CommunityLinkType {
    Facebook,
    Instagram,
    Twitter,
  }
}
