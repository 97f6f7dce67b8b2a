/*
 * Holds Facebook settings as an IConfigurable: open graph enabling, an invite id and the location
 * permission flag.
 */
using MideRel.Configuration.Interfaces;

namespace BoardKings.External.Facebook
{
    public class BKFacebookConfiguration : IConfigurable
    {
        public bool IsOpenGraphEnabled { get; set; }
        public string FacebookOpenGraphInviteId { get; set; }
        public bool FacebookLocationPermission { get; set; }
    }
}
