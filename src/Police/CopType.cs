/*
 * Cop kinds: regular or landmark.
 */
namespace BoardKings.Police
{
	public enum CopType
	{
		RegularCop,
		LandmarkCop
	}
}
