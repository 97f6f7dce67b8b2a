/*
 * Wraps one server message with its sequence number and timestamp; the queue orders dispatch by
 * SequenceNumber, and the service records both values as oplog metadata after dispatch.
 */
using BoardKings.RemoteEventService.Messages.Players.Common;

namespace BoardKings.RemoteEventService.Messages.Players
{
    public class MessageEnvelope
    {
        public int SequenceNumber;
        public long UnixTimestamp;
        public BaseRemotePlayerMessage Message;

        public MessageEnvelope()
        {
        }

        public override string ToString()
        {
            return string.Format("[MessageEnvelope: Sequence={0} Message={1}]", SequenceNumber, Message);
        }
    }
}
