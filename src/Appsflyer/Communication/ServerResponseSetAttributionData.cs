/*
 * The server's processed attribution answer: the attribution id, whether the install is organic,
 * and a list of name/value parameters. The conversion command copies it into AppsFlyerData and a
 * people update.
 */
using System.Collections.Generic;
using BoardKings.Appsflyer.Data;
using BoardKings.Game.Communication;

namespace BoardKings.Appsflyer.Communication
{
    public class ServerResponseSetAttributionData : BaseServerResponse
    {
        /// <summary>
        /// Has no initializer, so it is null unless the response fills it.
        /// </summary>
        public List<DynamicParameter> AttributionData;

        public ServerResponseSetAttributionData() : base()
        {
        }

        public string AppsFlyerId { get; set; }

        public bool IsOrganic;
    }
}
