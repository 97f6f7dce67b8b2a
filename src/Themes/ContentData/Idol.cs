/*
 * Names one idol entry of a theme by its integer Id and a name string.
 */
namespace BoardKings.Themes.ContentData
{
    public class Idol
    {
        public int Id { get; set; }
        public string IdolName { get; set; }
    }
}
