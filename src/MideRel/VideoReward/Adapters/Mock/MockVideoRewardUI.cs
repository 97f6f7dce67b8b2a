/*
 * Reward video panel driven by hand. Display shows the object, and ReportSuccess or ReportFail
 * raises the matching event before hiding it through Close.
 */
using System;
using MideRel.Extensions;
using UnityEngine;

// ReSharper disable once CheckNamespace
namespace MideRel.VideoReward.Adapters.Mock
{
	public class MockVideoRewardUI : MonoBehaviour
	{
		public event Action OnSuccess;
		public event Action OnFail;

		public void Display()
		{
			gameObject.SetActive(true);
		}

		public void ReportSuccess()
		{
			OnSuccess.SafeInvoke();
			Close();
		}

		public void ReportFail()
		{
			OnFail.SafeInvoke();
			Close();
		}

		public void Close()
		{
			gameObject.SetActive(false);
		}
	}
}
