/*
 * Keeps the first GameObject with this component alive across scene loads and destroys any later
 * copy when it starts.
 */
using UnityEngine;

namespace BoardKings.Utils.Crashlytics
{
    public class CrashlyticsSingletonManager : MonoBehaviour
    {
        /// <summary>
        /// Static, so every instance shares it for the whole app session.
        /// </summary>
        private static GameObject _firstInstance = null;

        private void Start()
        {
            if (_firstInstance != null)
            {
                Destroy(gameObject);
            }
            else
            {
                _firstInstance = gameObject;
                DontDestroyOnLoad(_firstInstance);
            }
        }
    }
}
