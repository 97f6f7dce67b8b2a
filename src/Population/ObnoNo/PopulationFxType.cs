/*
 * Population effects: Confety, Stars and CameraFlash.
 */
namespace BoardKings.Population.ObnoNo
{
	public enum PopulationFxType
	{
		Confety,
		Stars,
		CameraFlash
	}
}
