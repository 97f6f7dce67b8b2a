/*
 * Shows the Facebook connect reward amounts as "+N" labels and exposes button clicks as signals
 * for its mediator. A connect click raises BeforeConnectingToFacebookSignal first and
 * ConnectToFacebookClickedSignal second. Listeners on the first, such as an owning dialog,
 * therefore run before the connect request is dispatched. The trigger source is set in the
 * inspector and read by the mediator for analytics.
 */
using BoardKings.Analytics.Events;
using BoardKings.Utils;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.FacebookRewardsComponent
{
	public class FacebookRewardsComponentView : View
	{
		private const string BONUS_TEMPLATE = "+{0}";

		[SerializeField] private Text _coinsRewardText;

		[SerializeField] private Text _gemsRewardText;

		[SerializeField] private Text _rollsRewardText;

		[SerializeField] private GameObject _connectButton;

		[SerializeField]
		private BKAnalyticsEventInviteFriendClicked.TriggeredByType _triggerBySource;

		public Signal BeforeConnectingToFacebookSignal = new Signal();
		public Signal ConnectToFacebookClickedSignal = new Signal();
		public Signal InviteFriendClickedSignal = new Signal();

		private long _coins;
		private int _gems;
		private int _rolls;

		/// <summary>
		/// Caches the values and refreshes the labels. For example, coins 1500, gems 20 and rolls 5
		/// give "+" plus the short cash form of 1500, then "+20" and "+5".
		/// </summary>
		public void SetRewardValues(long coins, int gems, int rolls)
		{
			_coins = coins;
			_gems = gems;
			_rolls = rolls;

			UpdateRewardValues(_coins, _gems, _rolls);
	    }

		private void UpdateRewardValues(long coins, int gems, int rolls)
		{
			// Only coins go through the short cash formatter; gems and rolls are printed as plain
			// integers.
			_coinsRewardText.text = string.Format(BONUS_TEMPLATE,
				StringFormattingUtils.GetShortFormatCash(coins));
			_gemsRewardText.text = string.Format(BONUS_TEMPLATE, gems);
			_rollsRewardText.text = string.Format(BONUS_TEMPLATE, rolls);
		}

		public void ConnectToFacebookButtonClicked()
		{
			BeforeConnectingToFacebookSignal.Dispatch();
			ConnectToFacebookClickedSignal.Dispatch();
		}

		public void InviteAFriendButtonClicked()
		{
			InviteFriendClickedSignal.Dispatch();
		}

		public BKAnalyticsEventInviteFriendClicked.TriggeredByType GetTriggerBySource()
		{
			return _triggerBySource;
		}

		/// <summary>
		/// Stops any coroutines still running on this behaviour when its object is disabled.
		/// </summary>
		protected override void OnDisable()
		{
			StopAllCoroutines();
		}
	}
}
