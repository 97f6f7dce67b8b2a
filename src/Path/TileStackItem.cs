/*
 * Empty class with only a parameterless constructor.
 */
namespace BoardKings.Path
{
	public class TileStackItem
	{

		public TileStackItem()
		{
			
		}
	}
}
