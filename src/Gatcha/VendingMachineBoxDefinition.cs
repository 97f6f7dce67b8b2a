using UnityEngine;

namespace BoardKings.Gatcha
{
    /// <summary>
    /// A box hanging in the vending machine: what it sells and the model it is shown with.
    /// </summary>
    public class VendingMachineBoxDefinition
    {
        public BaseGatchaData GatchaData { get; set; }
        public GameObject BoxObject { get; set; }
    }
}
