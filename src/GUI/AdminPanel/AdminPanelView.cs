/*
 * Shows or hides the admin panel by activating its own GameObject. On the first show only, it
 * loads a prefab from Resources at _proxyLoadPath and instantiates it as a child; later shows
 * reuse that instance.
 */
using strange.extensions.mediation.impl;
using UnityEngine;

namespace BoardKings.GUI.AdminPanel {
    public class AdminPanelView : View {

        #region Inspector

        [SerializeField] string _proxyLoadPath;

        #endregion

        GameObject _proxy = null;

        public void ShowHide(bool show) {
            
            if( show && _proxy == null ) {
                InitializeProxy();
            }

            gameObject.SetActive( show );
        }

        void InitializeProxy() {
            var resource = Resources.Load<GameObject>( _proxyLoadPath );

            // Passing false keeps the prefab's local position under this transform instead of its
            // world position. The scale is then forced to one.
            _proxy = GameObject.Instantiate(resource, transform, false);
            _proxy.transform.localScale = Vector3.one;
        }
    }
}
