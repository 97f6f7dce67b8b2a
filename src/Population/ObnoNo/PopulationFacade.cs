using UnityEngine;

namespace BoardKings.Population.ObnoNo
{
    /// <summary>
    /// The board's population (the bunnies walking the board), as the population view holds it.
    /// </summary>
    public class PopulationFacade : MonoBehaviour
    {
    }
}
