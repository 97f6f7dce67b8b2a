/*
 * A server request that carries the attribution id and the raw conversion data as a string. Any
 * further request fields come from BaseServerRequest.
 */
using BoardKings.Game.Communication;

namespace BoardKings.Appsflyer.Communication
{
    public class ServerRequestSetAttributionData : BaseServerRequest
    {
        public ServerRequestSetAttributionData() : base()
        {
        }

        public string AppsFlyerId { get; set; }

        public string RawAttributionData { get; set; }
    }
}
