/*
 * Pairs a sequence number with a Unix time; Clone returns a separate instance carrying both long
 * values.
 */
namespace BoardKings.Game.Communication
{
	public class RemotePlayerOplogMetadata
	{
		public RemotePlayerOplogMetadata()
		{
		}

		public long SequenceNumber { get; set; }

		public long UnixTime { get; set; }

		public RemotePlayerOplogMetadata Clone()
		{
			return new RemotePlayerOplogMetadata
			{
				SequenceNumber = SequenceNumber,
				UnixTime = UnixTime
			};
		}
	}
}
