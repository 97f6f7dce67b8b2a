using UnityEngine;

namespace JaldeLia.TestingAutomation.Queries
{
	/// <summary>
	/// Base of the component that links the game to a testing automation server.
	/// </summary>
	public class TestingAutomationConnector : MonoBehaviour
	{
		protected virtual void Start()
		{
		}
	}
}
