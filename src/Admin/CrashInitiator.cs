/*
 * Exposes a MonoBehaviour method that forces a crash through Crashlytics.
 */
using Fabric.Crashlytics;
using UnityEngine;

namespace BoardKings.Admin
{
	public class CrashInitiator : MonoBehaviour
    {
	    public void Crash()
	    {
			Crashlytics.Crash();
	    }
    }
}
