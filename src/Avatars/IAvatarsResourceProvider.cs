/*
 * Supplies avatar GameObjects and sprites by numeric id. The optional parameters default to a
 * Basic, Small avatar without small particles. The theme strategy overload adds an
 * AvatarThemeStrategy.
 */
using BoardKings.Player;
using BoardKings.Utils.ThemeStrategies;
using UnityEngine;

namespace BoardKings.Avatars
{
    public interface IAvatarsResourceProvider
    {
        void Initialize();

        GameObject GetAvatar(int avatarId, AvatarType avatarType = AvatarType.Basic, AvatarSizeType avatarSize = AvatarSizeType.Small, bool useSmallParticles = false);
        GameObject GetAvatar(int avatarId, AvatarThemeStrategy themeStrategy, AvatarType avatarType = AvatarType.Basic, AvatarSizeType avatarSize = AvatarSizeType.Small, bool useSmallParticles = false);

        /// <summary>
        /// Takes the id together with the instance, so callers must keep the id they fetched the
        /// avatar with.
        /// </summary>
        void ReturnAvatar(int avatarId, GameObject instance);

        Sprite GetAvatarSprite(int avatarId);
        Sprite GetFlatAvatarSprite(int avatarId);
    }
}
