/*
 * Supplies a mission panel with missions and district data per district, mayor data, and a
 * callback for a clicked upgrade purchase.
 */
using System.Collections.Generic;
using BoardKings.Path.Data;

namespace BoardKings.MissionPanel
{
	public interface IMissionPanelDelegate
	{
		List<MissionData> GetMissionsForDistrict (DistrictType districtType);

		DistrictData GetDistrictData (DistrictType districtType);

		void OnUpgradeBuyClick (BasicMissionData missionItem);

		MayorData GetMayorData ();
	}
}
