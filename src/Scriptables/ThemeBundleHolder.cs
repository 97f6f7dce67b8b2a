/*
 * Unity asset describing one theme asset bundle: its Id, its bundle name, the assets it holds and
 * a Version.
 */
using System;
using UnityEngine;

namespace BoardKings.Scriptables
{
    [CreateAssetMenu(menuName = "Scriptables/Theme Bundle")]
    public class ThemeBundleHolder : ScriptableObject
    {
        public int Id;
        public string AssetBundleName;
        public UnityEngine.Object[] Assets;
        public int Version;
    }
}
