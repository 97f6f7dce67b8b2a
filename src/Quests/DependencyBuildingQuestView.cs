/*
 * Concrete dependency quest bubble; all behaviour is inherited from its base view.
 */
namespace BoardKings.Quests
{
    using BoardKings.Building;
    using UnityEngine;

    public class DependencyBuildingQuestView : BaseDependencyBuildingQuestView
    {

    }
}
