/*
 * Keeps one perk panel controller per perk type. Each is loaded on first request from a Resources
 * prefab named after the type, and successful loads are cached in a dictionary. Loaded panels
 * start inactive under the unused-perks holder. Clear hides every cached panel and moves it back
 * there, so later requests reuse it.
 */
using System;
using BoardKings.LevelUp;
using BoardKings.LevelUp.Communication;
using BoardKings.Utils;
using GameObjectUtils = BoardKings.Utils.GameObjectUtils;

namespace BoardKings.GUI.LevelUp
{
    using System.Collections.Generic;
    using UnityEngine;
    using strange.extensions.signal.impl;

    public class LevelUpPerksController : MonoBehaviour
    {
		/// <summary>
		/// Formatted with the enum value's name, so a perk type named X loads the resource
		/// "Perk_X".
		/// </summary>
		private const string PERK_RESOURCE_PATH_FORMAT = "Perk_{0}";

        [SerializeField] private Transform _perksHolder;
        [SerializeField] private Transform _unusedPerksHolder;

        [NonSerialized] public readonly Signal<PerkData> PerkClickedignal = new Signal<PerkData>();

        private Dictionary<LevelUpPerkType, BasePerkPanelController> _perkControllers =
            new Dictionary<LevelUpPerkType, BasePerkPanelController>();

        public void Clear()
        {
			// Panels stay in the dictionary after Clear; only their visibility and parent change.
			foreach (var controller in _perkControllers.Values)
			{
				controller.Hide();
                controller.MoveTo(_unusedPerksHolder);
			}
        }

		public void AddReward(PerkData perkData)
		{
			
		}

        private BasePerkPanelController GetPerkCard(LevelUpPerkType perkType)
        {
			if (_perkControllers.TryGetValue(perkType, out var controller))
			{
				return controller;				
			}

			// Failed loads are not cached, so a missing prefab is looked up again on every request
			// and the caller gets null each time.
			controller = LoadPerkCard(perkType);
			if (controller != null)
			{
				_perkControllers[perkType] = controller;
			}

			return controller;
        }

        private BasePerkPanelController LoadPerkCard(LevelUpPerkType perkType)
        {
            string path = string.Format(PERK_RESOURCE_PATH_FORMAT, perkType);

            var res = Resources.Load(path);

            if (res == null)
            {
                return null;
            }

			var go = Instantiate(res, _unusedPerksHolder, false) as GameObject;

            // Control visibility by your will
            go.SafeSetActive(false);
			
			return go.GetComponent<BasePerkPanelController>();
        }

		private void OnPerkClicked(PerkData perkData)
		{
			PerkClickedignal.Dispatch(perkData);
		}
    }
}
