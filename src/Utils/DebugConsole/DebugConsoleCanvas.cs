/*
 * Keeps the debug console only when it is enabled: otherwise it destroys the container and this
 * canvas; if enabled, it activates the container.
 */
using UnityEngine;

namespace BoardKings.Utils.DebugConsole
{
	public class DebugConsoleCanvas : MonoBehaviour
	{
		[SerializeField] private GameObject _debugConsoleContainer;

		public void Initialize(bool isDebugConsoleEnabled)
		{
			if (!isDebugConsoleEnabled)
			{
				Destroy(_debugConsoleContainer);
				Destroy(gameObject);
				return;
			}

			_debugConsoleContainer.SetActive(true);
		}
	}
}
