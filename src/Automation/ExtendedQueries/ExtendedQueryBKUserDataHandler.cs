/*
 * Answers the "BKUserData" extended query with user values taken from the game's injection binder.
 * GetResults finds the scene's BKGameRoot and reaches its context's injection binder. It then runs
 * every getter in QueriesForData against that binder and returns one result on the game root
 * object carrying the key-to-value map. It returns an empty array when the root, its context or
 * the binder is missing.
 */
using System.Collections.Generic;
using BoardKings.Appsflyer;
using BoardKings.Game;
using BoardKings.Game.Session;
using BoardKings.Promotion;
using JaldeLia.TestingAutomation.Queries.Extended;
using MideRel.Extensions;
using MideRel.Utils;
using UnityEngine;
using strange.extensions.context.api;
using strange.extensions.injector.api;

namespace BoardKings.Automation.ExtendedQueries
{
	public class ExtendedQueryBKUserDataHandler : ExtendedQueryHandler
	{
		public ExtendedQueryBKUserDataHandler ()
		{
		}
		
		/// <summary>
		/// Each entry maps a result key to a getter, so adding an entry adds a field to every
		/// result. Getters return an empty string when their model is absent or not ready.
		/// </summary>
		private static readonly Dictionary<string, System.Func<IInjectionBinder, string>> QueriesForData = new Dictionary<string, System.Func<IInjectionBinder, string>>
		{
			{"UserId", GetUserId},
			{"AppsFlyerData", GetAppsFlyerData},
			{"PromoPopupId", GetPromoId}
		};

		public override string Name 
		{
			get { return "BKUserData"; }
		}

		public override ExtendedQueryResult[] GetResults ()
		{
			ExtendedQueryResult[] emptyResults = {};

			BKGameRoot gameRoot = FindObjectOfType(typeof(BKGameRoot)) as BKGameRoot;

			bool hasNoContext = gameRoot == null || gameRoot.context == null;			
			if (hasNoContext)
			{
				return emptyResults;
			}

			var crossContextCapable = gameRoot.context as ICrossContextCapable;

			bool hasNoInjectBinder = crossContextCapable == null || crossContextCapable.injectionBinder == null;			
			if (hasNoInjectBinder)
			{
				return emptyResults;
			}

			Dictionary<string, string> data = new Dictionary<string, string>();

			foreach (var query in QueriesForData)
			{
				data[query.Key] = query.Value.Invoke(crossContextCapable.injectionBinder);	
			}

			var results = new List<ExtendedQueryResult>
			{
				new ExtendedQueryResult(gameRoot.gameObject, data)
			};

			return  results.ToArray();
		}

		private static string GetUserId(IInjectionBinder injectionBinder)
		{
			var sessionModel = injectionBinder.GetInstance<ISessionModel>();

			if (sessionModel == null || !sessionModel.IsInitialized)
			{
				return string.Empty;
			}

			return sessionModel.PlayerKey;
		}

		private static string GetAppsFlyerData(IInjectionBinder injectionBinder)
		{
			var appsFlyerDataModel = injectionBinder.GetInstance<IAppsFlyerModel>();

			if (appsFlyerDataModel == null || !appsFlyerDataModel.IsAppsFlyerDataSet)
			{
				return string.Empty;
			}
			
			// Serialized with JsonUtil, so the value is a JSON string.
			return JsonUtil.Serialize(appsFlyerDataModel.GetAppsFlyerData());
		}

		private static string GetPromoId(IInjectionBinder injectionBinder)
		{
			var promotionManager = injectionBinder.GetInstance<IPromotionManager>();

			if (promotionManager == null || promotionManager.SequentialPromotions.IsNullOrEmpty())
			{
				return string.Empty;
			}

			// Only the first sequential promotion's popup ID is reported.
			return promotionManager.SequentialPromotions[0].Data.PromoPopupID;
		}
	}
}
