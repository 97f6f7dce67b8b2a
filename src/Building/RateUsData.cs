/*
 * A serializable holder that groups a building-upgrade server response, an RSG promise and the
 * SelectedAmountOfStart count.
 */
using System;
using UnityEngine;
using RSG;

namespace BoardKings.Building
{
    [Serializable]
    public class RateUsData
    {
        public ServerResponseBuildingUpgrade ServerResponseBuildingUpgrade { get; set; }
        public Promise CallbackPromise { get; set; }
        public int SelectedAmountOfStart { get; set; }
    }
}
