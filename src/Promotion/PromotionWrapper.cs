/*
 * Runtime state for one promotion popup, with no logic. It bundles the popup data, the fetched
 * background and button images, an asset readiness state and promise, the trigger source, a serial
 * number and a reusable flag.
 */
using BoardKings.Analytics;
using BoardKings.LoginSettings;
using BoardKings.Services;
using RSG;

namespace BoardKings.Promotion
{
	public class PromotionWrapper
	{
		public PromotionPopupData Data { get; set; }
		public FetchingImageData BackgroundImage { get; set; }
		public PromotionButtonImageData[] ButtonImages { get; set; }
		public PromotionAssetsStateType ReadyState { get; set; }
		public IPromise PromotionReadyPromise { get; set; }
		public PromotionTriggerByType TriggerBy { get; set; }
		public int SerialNumber { get; set; }
		public bool IsReusable { get; set; }
	}
}
