/*
 * Names one dice entry of a theme by its integer Id and a name string.
 */
namespace BoardKings.Themes.ContentData
{
    public class Dice
    {
        public int Id { get; set; }
        public string DiceName { get; set; }
    }
}
