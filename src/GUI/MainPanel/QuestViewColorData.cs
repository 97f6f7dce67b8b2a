/*
 * Serializable pair of colours for a quest view's button text and fill.
 */
using System;
using UnityEngine;

namespace BoardKings.GUI.MainPanel
{
   [Serializable]
   public class QuestViewColorData
   {
      public Color ButtonTextColor;
      public Color QuestFillColor;
   }
}
