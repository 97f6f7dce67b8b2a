/*
 * Acts as a UI panel whose Open and Close only raise signals; the mediator then calls Show or
 * Hide. Show destroys the previous items, activates the panel root and creates one item per
 * payload wired to QuestPressedSignal, then resets the animator and runs it over the new list.
 * Hide destroys the items and deactivates the root.
 */
using System.Collections.Generic;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using UnityEngine;
using UIPanel = BoardKings.Utils.GUI.IUIPanel;

namespace BoardKings.GUI.QuestMenuPanel
{
    /// <summary>
    /// The quest menu: one item per open quest, built from the item prefab and animated in.
    /// </summary>
    public class QuestMenuView : View, UIPanel
    {
        [SerializeField] private GameObject _panelRoot;
        [SerializeField] private Transform _itemsContainer;
        [SerializeField] private QuestMenuRegularItem _itemPrefab;
        [SerializeField] private QuestMenuAnimator _animator;

        public readonly Signal<BaseQuestMenuItem> QuestPressedSignal = new Signal<BaseQuestMenuItem>();
        public readonly Signal OpenRequestedSignal = new Signal();
        public readonly Signal CloseRequestedSignal = new Signal();

        private readonly List<QuestMenuRegularItem> _items = new List<QuestMenuRegularItem>();

        public bool IsOpen
        {
            // Open means the panel root is active, or this object when no root is set, so only
            // Hide makes this false.
            get { return PanelRoot.activeSelf; }
        }

        public void Open(object context)
        {
            OpenRequestedSignal.Dispatch();
        }

        public void Close(object context)
        {
            CloseRequestedSignal.Dispatch();
        }

        public void Show(List<BaseQuestMenuItem.QuestItemPayload> payloads)
        {
            // Clearing first keeps a repeated Show from stacking new items on top of those from
            // the previous opening.
            ClearItems();
            PanelRoot.SetActive(true);
            foreach (var payload in payloads)
            {
                var item = Instantiate(_itemPrefab, _itemsContainer);
                item.Initialize(payload, QuestPressedSignal);
                _items.Add(item);
            }
            if (_animator != null)
            {
                _animator.Reset();
                _animator.InitializeQuestItems(_items);
                _animator.AnimateItems();
            }
        }

        public void Hide()
        {
            ClearItems();
            PanelRoot.SetActive(false);
        }

        public void OnCloseClicked()
        {
            CloseRequestedSignal.Dispatch();
        }

        private void ClearItems()
        {
            foreach (var item in _items)
            {
                // Items already destroyed elsewhere compare equal to null in Unity and are
                // skipped. The list is emptied either way.
                if (item != null)
                {
                    Destroy(item.gameObject);
                }
            }
            _items.Clear();
        }

        private GameObject PanelRoot
        {
            get { return _panelRoot != null ? _panelRoot : gameObject; }
        }
    }
}
