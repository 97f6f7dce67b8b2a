/*
 * Immutable payload for the energy bar where either part may be absent: null Text keeps the
 * current text and a null Progress hides the slider.
 */
using System;

namespace BoardKings.EngageButton
{
	public struct EngageButtonBarData
	{
		public readonly string Text;
		public readonly float? Progress;

		public EngageButtonBarData(string text, float? progress)
		{
			Text = text;
			Progress = progress;
		}

		public EngageButtonBarData(string text) : this(text, null)
		{
		}

		public EngageButtonBarData(float progress) : this((string)null, progress)
		{
			Progress = progress;
			Text = null;
		}
	}
}
