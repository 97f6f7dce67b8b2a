/*
 * Creatable Unity asset type that declares no fields of its own.
 */
using UnityEngine;

namespace BoardKings.Scriptables
{
    [CreateAssetMenu(menuName = "Scriptables/Theme Bundle Collection")]
    public class ScriptableThemesCollection : ScriptableObject
    {
    }
}
