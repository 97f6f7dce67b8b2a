/*
 * One row of a tournament action info list. SetData fills in the collectible sprite, the colors,
 * the comma-formatted points and the description from a TournamentActionInfo. SetConfiguration
 * then applies optional font sizes and heights. TournamentActionInfoItemGroup calls SetData and
 * then SetConfiguration on each row it creates.
 */
using BoardKings.Tournament.Data;
using BoardKings.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.Trial.Tournament
{
    public class TournamentActionInfoItem : MonoBehaviour
    {
        [SerializeField]
        private Text _actionName;
        [SerializeField]
        private Text _score;
        [SerializeField]
        private Image _dottedLine;

        [SerializeField]
        private Image _collectibleImage;

        [SerializeField]
        private LayoutElement _layoutElement;
        [SerializeField]
        private LayoutElement _dashLayoutElement;

        /// <summary>
        /// Awake replaces the serialized layout element references with components found at
        /// runtime. Either may end up null, and SetConfiguration checks for that.
        /// </summary>
        private void Awake()
        {
            _layoutElement = GetComponent<LayoutElement>();
            _dashLayoutElement = _dottedLine.GetComponent<LayoutElement>();
        }

        public void SetData(TournamentActionInfo action, Color textColor, Color dottedLineColor, Sprite collectibleSprite)
        {
            _collectibleImage.sprite = collectibleSprite;
            // The score and the action name share one text color.
            _score.color = _actionName.color = textColor;
            _dottedLine.color = dottedLineColor;
            _score.text = action.Points.GetCommaCurrency();
            _actionName.text = action.TournamentActionDescription;
        }

        public void SetConfiguration(TournamentActionInfoVisualConfiguration visualConfiguration)
        {
            // A null configuration leaves the prefab's font sizes and heights as they are.
            if (visualConfiguration == null)
            {
                return;
            }
                
            _actionName.fontSize = visualConfiguration.InfoItemDescriptionTextFontSize;
            _score.fontSize = visualConfiguration.InfoItemNumberTextFontSize;

            if (_layoutElement != null)
            {
                // The minimum and preferred heights both take InfoItemHeight, so the layout
                // neither shrinks the row below that height nor prefers another one.
                _layoutElement.minHeight = _layoutElement.preferredHeight = visualConfiguration.InfoItemHeight;
            }

            if (_dashLayoutElement != null)
            {
                _dashLayoutElement.minHeight = (float)visualConfiguration.InfoItemDashHeight;
            }
        }
    }
}
