/*
 * Read-only record of an outgoing request: its id, final URL, body bytes and header map. The body
 * array and header dictionary are the caller's own instances, not copies.
 */
using System.Collections.Generic;

namespace MideRel.ServerComms.EventArguments
{
    public class ServerRequestEventArgs
    {
        public ServerRequestEventArgs(int requestId, string url, byte[] postData, Dictionary<string, string> headers)
        {
            RequestId = requestId;
            Url = url;
            PostData = postData;
            Headers = headers;
        }

        public int RequestId { get; private set; }

        public string Url { get; private set; }

        public byte[] PostData { get; private set; }

        public Dictionary<string, string> Headers { get; private set; }
    }
}
