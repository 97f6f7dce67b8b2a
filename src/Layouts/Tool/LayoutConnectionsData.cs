/*
 * Serializable bundle of a test index, layout id, name and version, plus the mayor's chat object,
 * portrait sprite and bunny object.
 */
using System;
using BoardKings.Path;
using BoardKings.Path.Data;
using BoardKings.Themes.Data;
using UnityEngine;

namespace BoardKings.Layouts.Tool
{
    [Serializable]
    public class LayoutConnectionsData
    {
        public int TestIndex;
        public string Id;
        public string Name;
        public int Version;
        public GameObject MayorChat;
        public Sprite MayorPortrait;
        public GameObject MayorBunny;
    }
}
