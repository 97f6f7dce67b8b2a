/*
 * Base type for the mayor message views, each filled from a MayorData.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.MissionPanel.Mayor
{
    public abstract class BaseMayorMessage : MonoBehaviour
    {
        public abstract void Initialize(MayorData mayorData);
    }
}
