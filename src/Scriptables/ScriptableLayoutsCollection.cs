/*
 * Unity asset holding an array of SO_LayoutConnections entries.
 */
using UnityEngine;

namespace BoardKings.Scriptables
{
    [CreateAssetMenu(menuName = "Scriptables/Layout Bundle Collection")]
    public class ScriptableLayoutsCollection : ScriptableObject
    {
        public SO_LayoutConnections[] Layouts;
    }
}
