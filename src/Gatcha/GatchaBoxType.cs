/*
 * Values start at 1, so the default value 0 matches no named box type.
 */
namespace BoardKings.Gatcha
{
    public enum GatchaBoxType
    {
        Generic = 1,
        Gold = 2,
        Theme = 3,
        Utility = 4
    }
   
}
