using System.Linq;
using BoardKings.Path.Data;
using UnityEngine;

namespace BoardKings.Layouts.Tool
{
    public partial class ToolDistrictsCameras
    {
        /// <summary>
        /// The default camera target of a district: the centre of the district's tiles, facing
        /// along the tiles' mean direction. A district without tiles is centred on the layout.
        /// </summary>
        private void CalculateDistrictDefaultPos(DistrictType type, out Vector3 position, out Quaternion rotation)
        {
            position = Layout != null ? Layout.transform.position : transform.position;
            rotation = Quaternion.identity;
            if (Layout == null || Layout.Connections == null || Layout.Connections.Tiles == null || Layout.Connections.Tiles.Tiles == null)
            {
                return;
            }

            var tiles = Layout.Connections.Tiles.Tiles
                .Where(tile => tile != null && Types.ConvertTileTypeToDistrict(tile.Type) == type)
                .ToList();
            if (tiles.Count == 0)
            {
                return;
            }

            Vector3 sum = Vector3.zero;
            Vector3 forward = Vector3.zero;
            foreach (var tile in tiles)
            {
                sum += tile.transform.position;
                forward += tile.transform.forward;
            }
            position = sum / tiles.Count;
            if (forward != Vector3.zero)
            {
                rotation = Quaternion.LookRotation(forward.normalized);
            }
        }
    }
}
