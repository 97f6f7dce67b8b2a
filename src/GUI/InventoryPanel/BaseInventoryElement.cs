/*
 * Base class for inventory entries. It tracks selection and availability and leaves drawing to
 * subclasses through ShowSelection and ShowAvailablity. Both setters ignore unchanged values, so
 * drawing and the SelectionChanged event happen only on real changes. Unavailable elements refuse
 * Select but can still be unselected.
 */
using System;
using MideRel.Extensions;
using UnityEngine;

namespace BoardKings.GUI.InventoryPanel{

	public abstract class BaseInventoryElement : MonoBehaviour, IInventoryElement
	{
		public event Action<IInventoryElement, bool> SelectionChanged;

		public bool IsSelected { get; private set; }

		bool _isAvailable;
		public bool IsAvailable { get { return _isAvailable; } }

		/// <summary>
		/// Draws both states once, then runs subclass setup. An element starts unselected and
		/// unavailable.
		/// </summary>
		public void Initialize ()
		{
			ShowSelection ();
			ShowAvailablity ();
			OnInitialize();
		}

		protected virtual void OnInitialize()
		{
		}

		public void ApplyAvailabilityState (bool isAvailable)
		{
			if (_isAvailable == isAvailable) {
				return;
			}
			// Making an element unavailable does not change its selection.
			_isAvailable = isAvailable;
			ShowAvailablity ();
		}

		public void Select ()
		{
			if ( ! IsAvailable) {
				return;
			}

			ApplySelectionState (true);
		}

		public void Unselect ()
		{
			ApplySelectionState (false);
		}

		protected void ApplySelectionState (bool isSelected)
		{
			if (IsSelected == isSelected) {
				return;
			}

			IsSelected = isSelected;

			ShowSelection ();

			SelectionChanged.SafeInvoke (this, IsSelected);
		}

		protected abstract void ShowSelection ();
		protected abstract void ShowAvailablity ();
	}
}
