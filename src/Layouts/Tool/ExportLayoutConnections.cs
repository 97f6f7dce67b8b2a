using UnityEngine;

namespace BoardKings.Layouts.Tool
{
    /// <summary>
    /// On the export prefab: the holders that the exported tiles, buildings and glue go under.
    /// </summary>
    public class ExportLayoutConnections : MonoBehaviour
    {
        public Transform Tiles;
        public Transform Buildings;
        public Transform Glue;
    }
}
