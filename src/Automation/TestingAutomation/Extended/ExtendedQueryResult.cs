/*
 * Pairs a scene object with string data for an extended query; a null data argument is stored as
 * an empty dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

namespace JaldeLia.TestingAutomation.Queries.Extended
{
	public class ExtendedQueryResult
	{
		public ExtendedQueryResult(GameObject target, Dictionary<string, string> data = null)
		{
			Target = target;
			Data = data ?? new Dictionary<string, string>();
		}

		public GameObject Target { get; private set; }

		public Dictionary<string, string> Data { get; private set; }
	}
}
