/*
 * Inspector-configured crane component; CraneLoader picks the first crane whose Level reaches a
 * requested level and uses its YOffset as the quest offset's Y.
 */
using UnityEngine;

namespace BoardKings.Building
{
    public class BuildingCrane : MonoBehaviour
    {
        [SerializeField, Tooltip("Edit in inspector to set the Y offset that the crane will provide for the quests")]
        private float _yOffset;
        
        [Tooltip("Specify the level until which this crane will be used")]
        [SerializeField] private int _level;

        public float YOffset => _yOffset;

        public int Level => _level;
    }
}
