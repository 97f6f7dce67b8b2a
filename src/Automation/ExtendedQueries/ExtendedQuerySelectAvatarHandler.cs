/*
 * Answers the "SelectAvatar" extended query by finding the avatar selection panel in the scene and
 * returning one result that points at its select button's GameObject, so automation can target
 * that button.
 */
using BoardKings.GUI.ChooseAvatarPanel;
using JaldeLia.TestingAutomation.Queries.Extended;
using UnityEngine;

namespace BoardKings.Automation.ExtendedQueries
{
    public class ExtendedQuerySelectAvatarHandler : ExtendedQueryHandler
    {
        public ExtendedQuerySelectAvatarHandler()
        {
        }
        
        public override string Name
        {
            get { return "SelectAvatar"; }
        }

        public override ExtendedQueryResult[] GetResults()
        {
			ChooseAvatarPanelView chooseAvatarPanelView = FindObjectOfType<ChooseAvatarPanelView>();
	      	ChooseAvatarPanelView playerNamePanel = chooseAvatarPanelView.GetComponent<ChooseAvatarPanelView>();
			GameObject selectButtonGameObject = playerNamePanel.SelectButton.gameObject;
			ExtendedQueryResult extendedQueryResult = new ExtendedQueryResult(selectButtonGameObject);

			return new ExtendedQueryResult[] { extendedQueryResult };
        }
    }
}
