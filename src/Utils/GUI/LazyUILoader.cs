/*
 * Creates a UI panel from a Resources prefab only when a signal names this loader's panel type,
 * then shows or hides it. The three injected signals are subscribed after injection and
 * unsubscribed in OnDestroy. Each handler compares the dispatched type with the serialized _uiType
 * and ignores every other type. Init and open requests both create the panel on first use: init
 * leaves it inactive, and open passes the context to an IUIPanel component if one exists,
 * otherwise it just activates the object. A close request does nothing if the panel was never
 * created.
 */
using strange.extensions.mediation.impl;
using UnityEngine;

namespace BoardKings.Utils.GUI
{
    public class LazyUILoader : View
    {
        [Tooltip("The path in a Resource folder that the UI View prefab resides in")]
        [SerializeField] private string _loadPath;

        [Tooltip("The type of UI that this specific instance is gonna open")]
        [SerializeField] private UIPanelType _uiType;

        /// <summary>
        /// Null until the first init or open request creates the instance, which is then reused by
        /// later requests.
        /// </summary>
        private GameObject _panelObject;

        [Inject]
        public InitUIPanelSignal InitUIPanelSignal { get; set; }

        [Inject]
        public OpenUIPanelSignal OpenUIPanelSignal { get; set; }

        [Inject]
        public CloseUIPanelSignal CloseUIPanelSignal { get; set; }

        /// <summary>
        /// Runs after injection, so the signal properties are already set when the listeners are
        /// added.
        /// </summary>
        [PostConstruct]
        public void Initizlize()
        {
            InitUIPanelSignal.AddListener(TryInitPanel);
            OpenUIPanelSignal.AddListener(TryOpenPanel);
            CloseUIPanelSignal.AddListener(TryClosePanel);
        }

        protected void TryOpenPanel(UIPanelType panelType, object context)
        {
            if (panelType == _uiType)
                OpenPanel(context);
        }

        protected void TryClosePanel(UIPanelType panelType, object context)
        {
            if (panelType == UIPanelType.None)
                return;

            if (panelType == _uiType)
                ClosePanel(context);
        }

        protected void TryInitPanel(UIPanelType panelType, object context)
        {
            if (panelType == UIPanelType.None)
                return;

            if (panelType == _uiType)
                InitPanel(context);
        }

        protected virtual void OpenPanel(object context)
        {
            // Lazily creates the panel, so an open without an earlier init still works.
            if (_panelObject == null)
                CreatePanel();

            var iUIPanel = _panelObject.GetComponent<IUIPanel>();

            if (iUIPanel != null)
                iUIPanel.Open(context);
            else
                _panelObject.SetActive(true);
        }

        protected virtual void InitPanel(object context)
        {
            if (_panelObject == null)
                CreatePanel();

            // Creates the panel and then deactivates it, so an init sent before any open preloads
            // the panel hidden.
            _panelObject.SetActive(false);
        }

        private void CreatePanel()
        {
            // The prefab is instantiated as a child of this loader with worldPositionStays false,
            // so it takes its local layout from this transform.
            _panelObject = Instantiate(Resources.Load(_loadPath), transform, false) as GameObject;
        }

        private void ClosePanel(object context)
        {
            // Close requests for a panel that was never created are ignored.
            if (_panelObject != null)
            {
                var iUIPanel = _panelObject.GetComponent<IUIPanel>();

                if (iUIPanel != null)
                    iUIPanel.Close(context);
                else
                    _panelObject.SetActive(false);
            }
        }

        /// <summary>
        /// Removes the listeners added in the PostConstruct method, so later dispatches no longer
        /// reach a destroyed loader.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            InitUIPanelSignal.RemoveListener(TryInitPanel);
            OpenUIPanelSignal.RemoveListener(TryOpenPanel);
            CloseUIPanelSignal.RemoveListener(TryClosePanel);
        }
    }
}
