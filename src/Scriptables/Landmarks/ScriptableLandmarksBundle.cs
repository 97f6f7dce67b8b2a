/*
 * Unity asset listing landmark bundle entries, each pairing an Id with an asset bundle name, a
 * prefab and its own Version, plus shared Dependencies and a CommonVersion.
 */
using System;
using UnityEngine;

namespace BoardKings.Scriptables.Landmarks
{
    [CreateAssetMenu(menuName = "Scriptables/Landmark Bundle Data")]
    public class ScriptableLandmarksBundle : ScriptableObject
    {
        public LandmarkBundleHolder[] LandmarkBundlesData;
        public UnityEngine.Object[] Dependencies;
        public int CommonVersion;
    }
    
    [Serializable]
    public class LandmarkBundleHolder
    {
        public int Id;
        public string AssetBundleName;
        public GameObject LandmarkPrefab;
        public int Version;
    }
}
