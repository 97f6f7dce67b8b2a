/*
 * Attached at runtime to a spawned box body so the item can reach its ChooseOneBoxData.
 */
using UnityEngine;

namespace MiniGames {
    public class ChooseOneItemBody : MonoBehaviour {

        public ChooseOneBoxData Data;
    }
}
