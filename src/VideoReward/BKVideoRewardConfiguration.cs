/*
 * Holds the video reward settings and builds the inner adapter used by BKVideoRewardAdapter. When
 * Enabled is false it builds a disabled adapter; otherwise it builds a Supersonic adapter from the
 * key, the timeout and the integration-validation flag.
 */
using MideRel.Configuration.Interfaces;
using MideRel.Logs;
using MideRel.VideoReward;
using MideRel.VideoReward.Adapters;
using MideRel.VideoReward.Adapters.Disabled;
using MideRel.VideoReward.Adapters.SupersonicVideo;
using UnityEngine;

namespace BoardKings.VideoReward
{
    public class BKVideoRewardConfiguration : IConfigurable
    {
        #region Free Choice Video

        public BKVideoRewardConfiguration()
        {
		}

        public bool Enabled { get; set; }

        public int ExtraNudgeRollThreshold { get; set; }

        public bool SupersonicValidateIntegration { get; set; }
        public string AndroidSupersonicAppKey { get; set; }
        public string iOSSupersonicAppKey { get; set; }
        public float SupersonicVideoRewardTimeout { get; set; }
        public int MockAvailableVideoAmount { get; set; }
        #endregion

        #region Instantiation

        /// <summary>
        /// The user id and the optional logger go only to the Supersonic adapter; the disabled
        /// branch ignores them.
        /// </summary>
        public IVideoRewardAdapter InstantiateVideoRewardAdapter(string userId, IJellyLogger logger = null)
        {
            if(!Enabled)
            {
                return new DisabledVideoRewardAdapter();
            }
            
            var supersonicKey = GetSupersonicAppKey();
            return new SupersonicVideoRewardAdapter(supersonicKey, userId, SupersonicVideoRewardTimeout, SupersonicValidateIntegration, logger);
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Returns AndroidSupersonicAppKey as the key handed to the Supersonic adapter.
        /// </summary>
        string GetSupersonicAppKey()
        {
            return AndroidSupersonicAppKey;
        }

        #endregion
    }
}
