/*
 * Keys for per-user profile properties sent to analytics. Because of the StringEnumConverter, JSON
 * carries each member's name rather than its number, so the member names are the keys the provider
 * receives. Renaming a member, or changing its case, changes the key that is sent.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace BoardKings.Analytics.Events.Data
{
    //Naming convention that the external provider defines to insert People Properties.
    [JsonConverter(typeof(StringEnumConverter))]
    public enum PersonProperty
    {
        NotificationsGeneralEnabled,
        NotificationsVisitorsEnabled,
        /// <summary>
        /// Underscores and mixed casing, as in FB_HashedID and iPhoneGeneration, pass through
        /// unchanged into the serialized key.
        /// </summary>
        FB_HashedID,
        PublicID,
        FTD_Date,
        AppflyerId,
        AndroidDevices,
        iPhoneGeneration,
        FirstApplicationPlatform,
        LastApplicationPlatform,
        ApplicationPlatforms,
        FirstOperatingSystem,
        LastOperatingSystem,
        OperatingSystems,
        SystemLanguage,
        FirstVersion,
        LastVersion,
        PlayedVersions,
        TotalRolls,
        IsOrganic,
        TotalSessions,
        PopulationBalance,
        PLevel,
        AvatarID,
        AvatarType,
        AvatarSize,
        AvatarTheme,
        AvatarRarity,
        LastTest,
        LastVariation,
        TotalTravels,
        TotalInvitesSent,
        ConnectedToFB,
        PreloadConnectedToFB,
        FB_Gender,
        FB_Location,
        FB_MinAge,
        FB_MaxAge,
        FB_FriendAmount,
        BK_FB_FriendAmount,
        BK_FriendAmount,
        ConnectionType,
        UniqueAvatarBalance,
        AvatarBalance,
        ThemeID,
        DiceID
    }
}
