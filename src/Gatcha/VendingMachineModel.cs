/*
 * Keeps the client-side state of the gatcha vending machine: its slot boxes, machine id, first-box
 * discount state and a local refresh deadline. HandleLandedOnMachine, HandleLogin or RefreshBoxes
 * fill that state from server data. Buy reads it to pick a price, deducts that price from
 * ResourcesModel, asks the game server for the purchase and merges the reply back into the slots.
 * The contents Buy returns go to AddContentsToInventory, which grants avatars and dice through
 * InventoryModel and sends the matching analytics events.
 */
using System;
using System.Collections.Generic;
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Economy;
using BoardKings.Game.Communication;
using BoardKings.Gatcha.Communication;
using BoardKings.Inventory;
using BoardKings.LoginSettings;
using BoardKings.Logs;
using BoardKings.Player;
using MideRel;
using MideRel.Extensions;
using MideRel.Logs;
using RSG;

namespace BoardKings.Gatcha
{
	public class VendingMachineModel : IVendingMachineModel
	{
		/// <summary>
		/// Absolute local time when the boxes next refresh, built from a server tick count added to
		/// DateTime.Now, so it is measured on the local clock.
		/// </summary>
		private DateTime _nextRefreshTime;

		#region Inject

		[Inject]
		public IGameServerMediatorService GameServerMediatorService { get; private set; }

		[Inject]
		public IBKLoggingService BkLoggingService { get; private set; }

		[Inject]
		public IResourcesModel ResourcesModel { get; set; }

		[Inject]
		public ILoginSettingsModel LoginSettingsModel { get; private set; }

		[Inject]
		public IInventoryModel InventoryModel { get; private set; }

		[Inject]
		public IBKAnalyticsManager BKAnalyticsManager { get; private set; }

		#endregion

		public bool IsGatchaFirstBoxState { get; set; }

		public BKResource FirstBoxStatePrice { get; private set; }

		public bool IsGatchaUnlocked { get; set; }

		public int BunniesToUnlockAmount { get; set; }

		public List<GatchaData> BoughtBoxes { get; private set; }

		#region IVendingMachineModel

		public List<BaseGatchaData> MachineSlots { get; set; }

		public string VendingMachineId { get; private set; }

		/// <summary>
		/// Replaces the whole machine state with what the server sent; the deadline is the current
		/// local time plus ticksToNextRefresh, at 10,000,000 ticks per second.
		/// </summary>
		public void HandleLandedOnMachine(List<BaseGatchaData> slots, long ticksToNextRefresh, bool useFirstBoxPrice, BKResource firstBoxPrice, string vendingMachineId)
		{
			this.VendingMachineId = vendingMachineId;

			this.IsGatchaFirstBoxState = useFirstBoxPrice;
			this.FirstBoxStatePrice = firstBoxPrice;

			this.MachineSlots = slots;

			this._nextRefreshTime = DateTime.Now.AddTicks(ticksToNextRefresh);
		}

		/// <summary>
		/// Same effect as HandleLandedOnMachine, for the state delivered at login.
		/// </summary>
		public void HandleLogin(List<BaseGatchaData> slots, long ticksToNextRefresh, bool useFirstBoxPrice, BKResource firstBoxPrice, string vendingMachineId)
		{
			this.VendingMachineId = vendingMachineId;

			this.IsGatchaFirstBoxState = useFirstBoxPrice;
			this.FirstBoxStatePrice = firstBoxPrice;

			this.MachineSlots = slots;

			this._nextRefreshTime = DateTime.Now.AddTicks(ticksToNextRefresh);
		}

		public IPromise<GatchaContentsData> Buy(BaseGatchaData gatcha)
		{
			if(gatcha == null)
			{
				return Promise<GatchaContentsData>.Rejected(new NullReferenceException("null gatcha passed to buy"));
			}

			BKResource price;

			// The first-box price applies to one purchase only: the flag is cleared here, before
			// the server request, so the next Buy uses gatcha.Price. For example, with the flag
			// set and a zero first-box price, nothing is deducted and the following box charges
			// its own price.
			if(this.IsGatchaFirstBoxState)
			{
				price = this.FirstBoxStatePrice;
				this.IsGatchaFirstBoxState = false;
			}
			else
			{
				price = gatcha.Price;
			}

			// The price is deducted locally before the server answers; this method restores
			// neither the deduction nor the cleared flag if the request fails.
			if(!price.IsZero)
			{
				this.ResourcesModel.ModifyResources(-price);
			}

			return this.GameServerMediatorService
				.RequestBuyGatcha(gatcha.BuyToken)
				.Then(response =>
			{
				if(response.VendingMachineId != null)
				{
					this.VendingMachineId = response.VendingMachineId;
				}

				// A non-empty box list from the server replaces all slots; otherwise only the
				// bought slot is set to null, so the other boxes keep their indexes.
				if(!response.VendingMachineBoxes.IsNullOrEmpty())
				{
					this.MachineSlots = response.VendingMachineBoxes;
				}
				else
				{
					int index = this.MachineSlots.IndexOf(gatcha);
					this.MachineSlots[index] = null;
				}

				return new GatchaContentsData(gatcha, response.PurchasedBox.ItemType, response.Avatar, response.UnlockedDice, response.NewCopPosition, response.PurchasedBox.Amount);
			}).Catch(exception =>
			{
				this.BkLoggingService.Log("gatcha buy error " + exception, LogLevelType.Error);
			});
		}

		/// <summary>
		/// Negative once the deadline has passed.
		/// </summary>
		public TimeSpan TimeToNextRefresh
		{
			get
			{
				return this._nextRefreshTime.Subtract(DateTime.Now);
			}
		}

		public IPromise RefreshBoxes()
		{
			return this.GameServerMediatorService
				.RequestGatchaState()
				.Then(response =>
			{
				// Unlike Buy, every field is overwritten, even with null or empty values from the
				// response.
				this._nextRefreshTime = DateTime.Now.AddTicks(response.TicksToNextVendingMachineRefresh);
				this.IsGatchaFirstBoxState = response.IsFirstBoxPriceAllowed;
				this.FirstBoxStatePrice = response.FirstBoxPrice;
				this.VendingMachineId = response.VendingMachineId;
				this.MachineSlots = response.VendingMachineBoxes;

				return Promise.Resolved();
			});
		}

		/// <summary>
		/// Avatar analytics go out only for interactive collection, dice analytics only for
		/// non-interactive collection, and utility analytics whenever the box type is Utility.
		/// </summary>
		public void AddContentsToInventory(GatchaContentsData contents, bool isInteractive)
		{
			if(contents.Avatar != null)
			{
				InventoryModel.CollectAvatar(contents.Avatar);

				if(isInteractive)
				{
					HandleAddAvatarAnalytics(contents);
				}
			}

			if(contents.UnlockedDice.HasValue)
			{
				InventoryModel.UnlockDice(contents.UnlockedDice.Value);

				if(!isInteractive)
				{
					this.HandleAddDiceAnalytics(contents.UnlockedDice.Value, useDice: false, isInteractive: false);
				}
			}

			if(contents.GatchaData.BoxType == GatchaBoxType.Utility)
			{
				this.HandleAddUtilityAnalytics(contents);
			}
		}

		/// <summary>
		/// Theme name stays null without a skin variation; TimesCollected is read after
		/// AddContentsToInventory has already passed the avatar to CollectAvatar.
		/// </summary>
		private void HandleAddAvatarAnalytics(GatchaContentsData contents)
		{
			string themeName = null;
			if(contents.GatchaData.SkinVariation.HasValue)
			{
				var themeData = InventoryModel.InventoryData.GetThemeData(contents.GatchaData.SkinVariation.Value);
				themeName = themeData.ThemeName;
			}

			int timesCollected = 0;
			if(contents.Avatar != null)
			{
				timesCollected = contents.Avatar.TimesCollected;
			}

			BKAnalyticsAvatarData avatarData = null;
			if(contents.Avatar != null)
			{
				avatarData =
					new BKAnalyticsAvatarData(InventoryModel.InventoryData, contents.Avatar);
			}

			BKAnalyticsManager.SendSessionEvent(
				new BKAnalyticsEventVendingMachineCollectBox(contents.GatchaData.BoxType,
					contents.GatchaData.IsPersonalized,
					themeName,
					timesCollected,
					PurchaseItemType.Avatar,
					0,
					avatarData)
				);
		}

		/// <summary>
		/// Resolves the theme name in two lookups: dice id to theme id, then theme id to theme
		/// data.
		/// </summary>
		public void HandleAddDiceAnalytics(int diceId, bool isInteractive, bool useDice)
		{
			int diceTheme = InventoryModel.InventoryData.GetDiceTheme(diceId).ThemeId;
			string themeName = InventoryModel.InventoryData.GetThemeData(diceTheme).ThemeName;
			BKAnalyticsManager.SendSessionEvent(new BKAnalyticsEventDiceUnlocked(isInteractive, useDice, themeName, diceId.ToString()));
		}

		public void HandleAddUtilityAnalytics(GatchaContentsData contents)
		{
			// Utility events carry item type and amount but no theme or avatar data.
			BKAnalyticsManager.SendSessionEvent(new BKAnalyticsEventVendingMachineCollectBox(GatchaBoxType.Utility, false, null, 0, contents.ItemType, contents.Amount, null));
		}

		#endregion
	}
}
