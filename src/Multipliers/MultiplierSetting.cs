/*
 * Plain settings for one multiplier button: Color is parsed as an HTML color string, Effect is a
 * ';'-separated list, and UnlockLevel is compared with the player level.
 */
namespace BoardKings.Multipliers
{
    public class MultiplierSetting
    {
        public int MultiplierId { get; set; }
        public int Multiplier { get; set; }
        public int UnlockLevel { get; set; }
        public int ShowLevel { get; set; }
        public string Title { get; set; }
        public string Color { get; set; }
        public string Effect { get; set; }
    }
}
