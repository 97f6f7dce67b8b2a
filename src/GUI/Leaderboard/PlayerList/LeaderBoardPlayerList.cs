/*
 * A dynamic scroll list of leaderboard row views that also exposes its loading indicator object
 * for the view to toggle.
 */
namespace BoardKings.GUI.Leaderboard.PlayerList
{
    using MideRel.UI.DynamicScrollList;
    using UnityEngine;

    public class LeaderBoardPlayerList :
    BaseDynamicScrollList<LeaderBoardPlayerListItem>
    {
        [SerializeField]
        private GameObject _loading;

        public GameObject Loading => _loading;
    }
}
