/*
 * Two promise-returning jail actions, PayFine and GoHome, that callers can chain on.
 */
using RSG;

namespace BoardKings.Jail
{
	public interface IJailService
	{
		IPromise PayFine ();
		IPromise GoHome();
	}
}
