using UnityEngine;

namespace BoardKings.GUI.TrainPanel.VendingMachine
{
    /// <summary>
    /// A layout offered for selection; the big bunny layout is the one the layout transition starts from.
    /// </summary>
    public class LayoutSelctionElement : MonoBehaviour
    {
        public const string BIG_BUNNY_LAYOUT_NAME = "Batel";
    }
}
