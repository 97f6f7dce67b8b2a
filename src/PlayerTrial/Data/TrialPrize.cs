/*
 * Immutable pairing of a BKResource with an optional theme id; both are set only through the
 * constructor.
 */
using BoardKings.Economy;

namespace BoardKings.PlayerTrial.Data
{
    public class TrialPrize
    {
        public TrialPrize(BKResource resource, byte? themeId)
        {
            Resource = resource;
            ThemeId = themeId;
        }

        public BKResource Resource { get; private set; }
        public byte? ThemeId { get; private set; }
    }
}
