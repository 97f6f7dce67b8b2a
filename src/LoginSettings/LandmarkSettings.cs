/*
 * Holds the landmark data array and a resource price named for reverting.
 */
using BoardKings.Landmarks.Data;
using BoardKings.Economy;

namespace BoardKings.LoginSettings
{
	public class LandmarkSettings
	{
		public LandmarkData[] Landmarks { get; set; }
		public BKResource RevertPrice { get; set; }
	}
}
