/*
 * Keeps the inventory badge in step with the model's count of newly collected items. While
 * registered it listens to the change signal, shows the count when it is positive and hides the
 * badge otherwise.
 */
using BoardKings.GUI.Base;

namespace BoardKings.Inventory {
	
	public class InventoryBadgeMediator : BaseBadgeMediator {

		[Inject]
		public InventoryBadgeView MediatedBadgeView { get; private set; }

		[Inject]
		public IInventoryNewCollectedModel InventoryNewCollectedModel { get; private set; }
		protected override BaseBadgeView BaseBadgeView { get { return MediatedBadgeView; } }

		public override void OnRegister() {
			base.OnRegister();
			InventoryNewCollectedModel.CollectionChanged.AddListener(OnNewCollectedChange);
			// Called once directly so the badge shows the current count before any change is
			// signalled.
			OnNewCollectedChange();
		}

		private void OnNewCollectedChange() {
			var newCount = InventoryNewCollectedModel.GetNewCollectedCount();

			if (newCount > 0) {
				SetAndShowBadge(newCount);
			}
			else {
				ToggleBadge(false);
			}
		}

		public override void OnRemove() {
			base.OnRemove();
			// Drops the listener added in OnRegister so the removed mediator stops updating the
			// view.
			InventoryNewCollectedModel.CollectionChanged.RemoveListener(OnNewCollectedChange);
		}
	}
}
