/*
 * Settings holder for party mode with a bunny count and a party duration.
 */
namespace BoardKings.PartyMode.Communication
{
    public class PartySettings
    {
        public PartySettings()
        {
            //Intentionally left empty.
        }
        
        public byte NumberOfBunnies { get; set; }
        
        public int PartyDuration { get; set; }
    }
}
