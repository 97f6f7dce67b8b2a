/*
 * Sizes and places a for-sale sign: the image edge grows with the tile count, and the sign snaps
 * onto a pivot.
 */
using UnityEngine;

namespace BoardKings.Building
{
    public class ForSaleSignController : MonoBehaviour
    {
        [SerializeField]
        private RectTransform _landMarkingImageRectTransform;
        [SerializeField]
        private float _edgeSizePerTile = 400f;

        public void SetTileSize(int edgeTiles)
        {
            // For example, 2 tiles at the default 400 per tile give 800 by 800.
            _landMarkingImageRectTransform.sizeDelta = new Vector2(edgeTiles, edgeTiles) * _edgeSizePerTile;
        }

        public void PositionAt(Transform pivot)
        {
            this.transform.SetParent(pivot);
            this.transform.localPosition = Vector3.zero;
            this.transform.localRotation = Quaternion.identity;
        }
    }
}
