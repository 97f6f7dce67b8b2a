/*
 * Contract through which a simple inventory panel view asks its owner for sprites and states and
 * reports clicks. Each element is addressed by InventoryElementType, a theme index and an index
 * within that theme. Avatar tint and duplicate queries use the theme and avatar index.
 */
using RSG;
using BoardKings.Inventory;
using UnityEngine;

namespace BoardKings.GUI.InventoryPanel {
  public interface ISimpleInventoryPanelViewDelegate {
    Sprite GetElementSprite(InventoryElementType inventoryElementType, int themeIndex, int index);

    Sprite GetAvatarTintSprite(int themeIndex, int avatarIndex);

    /// <summary>
    /// The returned promise is the RSG library's IPromise, imported above.
    /// </summary>
    IPromise GetThemeReadyPromise(int themeIndex);

    bool IsSelected(InventoryElementType inventoryElementType,
                    int themeIndex, int index);

    bool IsNew(InventoryElementType inventoryElementType, int themeIndex, int index);

    bool IsTinted(int themeIndex, int avatarIndex);

    void OnInventoryElementClick(InventoryElementType inventoryElementType, int themeIndex,
                                 int index);

    void OnUseThemeClick(int themeIndex);

    void OnBuyThemeClick(int themeIndex);

    bool IsAvailable(InventoryElementType inventoryElementType, int themeIndex, int index);

    int GetAvatarDuplicateCount(int themeIndex, int avatarIndex);

    InventoryBoxStateType GetThemeBoxState(int themeIndex);
}
}
