/*
 * Forwards party calls to a single registered manager, and each RegisterManager call replaces the
 * previous one. Before any registration, HasPartyPending is false and UpdatePartyStatus and
 * StartParty do nothing.
 */
using BoardKings.Player;
using UnityEngine;

namespace BoardKings.PartyMode
{
	public class PartyModeService : IPartyModeManager, IPartyModeService
	{
		public bool HasPartyPending { get { return _manager != null && _manager.HasPartyPending; } }

		private IPartyModeManager _manager;

		public void RegisterManager(IPartyModeManager manager)
		{
			_manager = manager;
		}

		public void UpdatePartyStatus(PlayerStateFlags playerState)
		{
			if (_manager == null)
			{
				return;
			}

			_manager.UpdatePartyStatus(playerState);
		}

		public void StartParty(string jellyPackageId = null, string transactionId = null)
		{
			if (_manager == null)
			{
				return;
			}

			_manager.StartParty(jellyPackageId, transactionId);
		}
	}
}
