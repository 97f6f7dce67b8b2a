namespace MideRel.Analytics
{
	/// <summary>
	/// A batch is sent at MaxBatchSize events or MaxBatchTimeout seconds after its first event.
	/// </summary>
	public class BatcherConfig
	{
		public int MaxBatchSize { get; set; }
		public float MaxBatchTimeout { get; set; }
	}
}
