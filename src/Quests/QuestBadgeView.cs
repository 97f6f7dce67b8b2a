/*
 * A badge view with no members of its own; all behaviour comes from BaseBadgeView.
 */
using strange.extensions.mediation.impl;
using BoardKings.GUI.Base;

namespace BoardKings.Quests
{
    public class QuestBadgeView : BaseBadgeView
    {
    }
}
