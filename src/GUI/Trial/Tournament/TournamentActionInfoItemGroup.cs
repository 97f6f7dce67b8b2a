/*
 * Fills one tournament action group. It takes the icon, icon color and background color from the
 * visual data, then creates one row from the prefab under the list transform for each entry in
 * TournamentActionsInfo. When visualData is null the group is left unchanged.
 */
using BoardKings.Tournament.Data;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.Trial.Tournament
{
    public class TournamentActionInfoItemGroup : MonoBehaviour
    {
        [SerializeField]
        private Transform _tournamentActionItemList;

        [SerializeField]
        private Image _actionIcon;
        [SerializeField]
        private Image _containerImage;
        public void SetData(TournamentActionInfoItem actionInfoItemPrefab, TournamentActionInfoVisualData visualData, Sprite collectibleSprite, TournamentActionInfoVisualConfiguration visualConfiguration)
        {
            if (visualData != null)
            {
                _actionIcon.sprite = visualData.Icon;
                _actionIcon.color = visualData.IconColor;
                _containerImage.color = visualData.BackgroundColor;

                foreach (var actionInfo in visualData.TournamentActionsInfo)
                {
                    // Rows are only added and existing children are never removed, so calling
                    // SetData twice doubles the rows. Every row shares the group's text and
                    // dotted-line colors and the same collectible sprite.
                    var item = Instantiate(actionInfoItemPrefab, _tournamentActionItemList, false) as TournamentActionInfoItem;
                    item.SetData(actionInfo, visualData.TextColor, visualData.DottedLineColor, collectibleSprite);
                    item.SetConfiguration(visualConfiguration);
                }
            }
        }
    }
}
