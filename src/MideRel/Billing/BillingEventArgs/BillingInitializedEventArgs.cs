/*
 * Outcome of billing setup, carrying the engine's error if there is one.
 */
namespace MideRel.Billing.BillingEventArgs
{
	public class BillingInitializedEventArgs
	{
		public BillingInitializedEventArgs(string initializationErrorMessage = null)
		{
			InitializationErrorMessage = initializationErrorMessage;
		}

		public string InitializationErrorMessage { get; private set; }

		/// <summary>
		/// Null and empty both mean success, so leaving out the argument reports success.
		/// </summary>
		public bool IsInitializedSuccessfully
		{
			get { return string.IsNullOrEmpty(InitializationErrorMessage); }
		}
	}
}
