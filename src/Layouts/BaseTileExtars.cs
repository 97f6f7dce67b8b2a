using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.Layouts {
    /// <summary>
    /// Base tile extars.
    /// This is used as a class that, attached to prefabs (Spawned using the Extars object),
    /// specifies the ability to change the texts found in them
    /// </summary>
	public class BaseTileExtars: MonoBehaviour {

        /// <summary>
        /// Must be assigned in the prefab; the setters and GetTextRect all read it.
        /// </summary>
        [ SerializeField ]
        Text _text;

        /// <summary>
        /// Sets a custom text to the text object of the prefab
        /// </summary>
        /// <param name="text">Text.</param>
        public virtual void SetText( string text ) {
            _text.text = text;
        }

        /// <summary>
        /// Sets a color for the text object
        /// </summary>
        /// <param name="textColor">Text color.</param>
        public virtual void SetTextColor( Color textColor ) {
            _text.color = textColor;
        }

        /// <summary>
        /// Gets the text object rect transform. Used externaly so the text objects can be correctly
        /// positioned relative to their parent gameobjects
        /// </summary>
        /// <returns>The text rect.</returns>
        public RectTransform GetTextRect() {
            return _text.rectTransform;
        }
    }
}
