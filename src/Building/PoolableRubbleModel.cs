/*
 * Pairs a rubble GameObject with an integer id, both freely settable.
 */
using UnityEngine;

namespace BoardKings.Building
{
	public class PoolableRubbleModel
	{
		public GameObject Rubble
		{
			get;
			set;
		}

		public int Id
		{
			get;
			set;
		}
	}
}
