/*
 * Drives one tile's visuals. InitModel clones a model under this object; SetupModel then finds its
 * named children (Color_Map, Progress_0, Progress_1, Direction, EditorHelpers), caches their
 * renderers, applies the progress material and creates or realigns the at-risk object. Most other
 * methods dereference these references, so InitModel followed by SetupModel must run first. Two
 * progress objects, inner and outer, share value and colour data written into their meshes, and
 * only one is shown at a time. InitExtras replaces the text object shown on Steal and Gatcha
 * tiles.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BoardKings.Layouts.Tool {

    public class TileBody : MonoBehaviour {

        /// <summary>
        /// _body is the model clone owned by this tile; the progress objects and the helpers holder
        /// are later replaced by children found inside it.
        /// </summary>
        [SerializeField]
        private GameObject _body;
        [SerializeField]
        private GameObject _progressInner;
        [SerializeField]
        private GameObject _progressOuter;
        [SerializeField]
        private Transform _helpersHolder;
        /// <summary>
        /// Model, Direction and the three renderers are reassigned by SetupModel from the current
        /// clone.
        /// </summary>
        public GameObject Model;
        public Transform Direction;
        public List<Transform> Helpers;
        public Renderer ModelRenderer;
        public Renderer ProgressInnerRenderer;
        public Renderer ProgressOuterRenderer;
        public InGame.AtRiskController AtRisk;
        public BaseTileExtars TileExtraObject;
        public BaseTileExtars TilePassBy;

        public void SetModelMaterial(Material material) {
            // Does nothing while ModelRenderer is still null, for example before SetupModel.
            if (ModelRenderer != null) {
                ModelRenderer.material = material;
            }
        }

        public void SetProgresseslMaterial(Material material) {
            // Both progress renderers receive the same material object.
            if (ProgressInnerRenderer != null) {
                ProgressInnerRenderer.material = material;
            }
            if (ProgressOuterRenderer != null) {
                ProgressOuterRenderer.material = material;
            }
        }

        public void SetupTileMesh(TileType type, bool flipUv, string modelName, List<GameObject> tiles) {
            if (ModelRenderer != null) {
                Skinner.SetUpMeshByType(ModelRenderer, type, flipUv, modelName, tiles);
            }
        }

        void GetRenderers() {
            // No null checks here, so Model and both progress objects must have been found first;
            // a child without a Renderer leaves that field null, which the setters check.
            ModelRenderer = Model.GetComponent<Renderer>();
            ProgressInnerRenderer = _progressInner.GetComponent<Renderer>();
            ProgressOuterRenderer = _progressOuter.GetComponent<Renderer>();
        }

        public void InitModel(GameObject newModel) {
            if (_body != null) {
                // DestroyImmediate removes the old clone at once and also works outside play mode.
                DestroyImmediate(_body);
            }
            _body = Instantiate(newModel); // Need to genarate another mesh instance
            // Setting parent keeps the world transform, so the local values are reset afterwards
            // to put the clone exactly on the tile at unit scale.
            _body.transform.parent = transform;
            _body.transform.localPosition = Vector3.zero;
            _body.transform.localScale = Vector3.one;
            _body.transform.localRotation = Quaternion.identity;
        }

        public void InitAtRisk(GameObject atRiskFab) {

            // The at-risk object is created only once; later calls just move it back to the tile.
            // LookRotation(Direction.right, Direction.up) points its forward along the tile's
            // Direction right axis.
            if (AtRisk == null) {
                var result = Instantiate(atRiskFab);
                result.transform.parent = transform;
                result.transform.localPosition = Vector3.zero;

                result.transform.rotation = Quaternion.LookRotation(Direction.right, Direction.up);
                AtRisk = result.GetComponent<InGame.AtRiskController>();

                AtRisk.SetAtRiskState(TileAtRiskStateType.None);
            } else {
                // Prefab position reset
                AtRisk.transform.position = transform.position;
                AtRisk.transform.rotation = Quaternion.LookRotation(Direction.right, Direction.up);
            }
        }

        public void SetupModel(SO_TileConfigData tileData) {
            if (_body != null) {

                var all = _body.GetComponentsInChildren<Transform>(true).ToList();

                // Each lookup dereferences its result, so the model must contain children with
                // exactly these names or this throws. Direction comes from the new clone, and
                // InitAtRisk below relies on it.
                Model = all.Find(x => x.name == "Color_Map").gameObject;
                _progressInner = all.Find(x => x.name == "Progress_0").gameObject;
                _progressOuter = all.Find(x => x.name == "Progress_1").gameObject;
                Direction = all.Find(x => x.name == "Direction").transform;

                GetRenderers();

                // Clear Model material
                if (ModelRenderer != null) {
                    // The model keeps no material until SetModelMaterial assigns one.
                    ModelRenderer.material = null;
                }
                // Set ProgressMaterial 
                if (ProgressInnerRenderer != null) {
                    // sharedMaterial uses the config's material object directly, so any change to
                    // it shows on every tile that uses it.
                    ProgressInnerRenderer.sharedMaterial = tileData.Data.Materials.Progress;
                }
                if (ProgressOuterRenderer != null) {
                    ProgressOuterRenderer.sharedMaterial = tileData.Data.Materials.Progress;
                }

                // A missing EditorHelpers child leaves the holder null, which the check below handles.
                _helpersHolder = all.Find(x => x.name == "EditorHelpers");
                if (_helpersHolder != null) {
                    Helpers = _helpersHolder.GetComponentsInChildren<Transform>(true).ToList();
                    // GetComponentsInChildren also returns the holder itself, hence this removal;
                    // inactive helpers are kept. Without a holder, Helpers keeps its previous
                    // value.
                    Helpers.Remove(_helpersHolder);
                }

                // Default state: inner progress shown, outer hidden.
                FlipProgresses(false);

                // At risk controller
                InitAtRisk(tileData.Data.AtRisk.AtRiskFab);
            }
        }

        bool CheckForRenderer(GameObject obj) {
            if (obj == null) {
                return false;
            }
            if (obj.GetComponent<Renderer>() == null) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Exactly one of the two progress objects stays active after this call.
        /// </summary>
        public void FlipProgresses(bool flip) {
            if (flip) {
                _progressInner.SetActive(false);
                _progressOuter.SetActive(true);
            } else {
                _progressInner.SetActive(true);
                _progressOuter.SetActive(false);
            }
        }

        public void SetProgressValue(float val) {

            // Both meshes are rebuilt from their current shared mesh and written back, whichever
            // one is active. Switching later with FlipProgresses or ShowActiveProgress therefore
            // shows the same value.
            var innerFilter = _progressInner.GetComponent<MeshFilter>();
            innerFilter.mesh = TilesMeshCtrl.SetProgressValueByVertexAlpha(innerFilter.sharedMesh, val);

            var outerFilter = _progressOuter.GetComponent<MeshFilter>();
            outerFilter.mesh = TilesMeshCtrl.SetProgressValueByVertexAlpha(outerFilter.sharedMesh, val);
        }

        public void SetProgressColor(Color color) {
            // Same rebuild on both meshes as SetProgressValue, but for vertex colour.
            var innerFilter = _progressInner.GetComponent<MeshFilter>();
            innerFilter.mesh = TilesMeshCtrl.SetProgressRGBColor(innerFilter.sharedMesh, color);

            var outerFilter = _progressOuter.GetComponent<MeshFilter>();
            outerFilter.mesh = TilesMeshCtrl.SetProgressRGBColor(outerFilter.sharedMesh, color);
        }

        public void SetProgressUv(bool flip, GameObject findedTileModel) {
            // Progress mesh for model index
            var allMeshes = findedTileModel.transform.GetComponentsInChildren<MeshFilter>();
            var meshProgressInner = allMeshes.ToList().Find(x => x.name == "Progress_0");
            var meshProgressOuter = allMeshes.ToList().Find(x => x.name == "Progress_1");

            var meshForInner = TilesMeshCtrl.CopyMeshData(meshProgressInner.sharedMesh);
            var meshForOuter = TilesMeshCtrl.CopyMeshData(meshProgressOuter.sharedMesh);

            if (flip) {
                meshForInner.uv = TilesMeshCtrl.FlipUv(meshForInner.uv);
                meshForOuter.uv = TilesMeshCtrl.FlipUv(meshForOuter.uv);
            }

            // Complete progressies

            // Field progress after Tile flip
            var progressInner = _progressInner.GetComponent<MeshFilter>();
            var progressOuter = _progressOuter.GetComponent<MeshFilter>();

            // The current vertex colours are carried onto the new copies so that progress value
            // and colour survive the UV change.
            meshForInner.colors = progressInner.sharedMesh.colors;
            meshForOuter.colors = progressOuter.sharedMesh.colors;

            // Secondary check
            if (meshForInner.colors.Length == 0)
            {
                // If the current mesh had no colours, the copy is filled with white, one entry per
                // vertex.
                meshForInner.colors = TilesMeshCtrl.SetColors(Color.white, meshForInner.vertices);
            }

            if (meshForOuter.colors.Length == 0)
            {
                meshForOuter.colors = TilesMeshCtrl.SetColors(Color.white, meshForOuter.vertices);
            }

            // These meshes are new copies, so assigning them as sharedMesh leaves the model asset
            // untouched.
            progressInner.sharedMesh = meshForInner;
            progressOuter.sharedMesh = meshForOuter;
        }

        public void SetHeighlightValue(float val) {
            if (ModelRenderer != null) {
                ModelRenderer.material.SetFloat(Skinner.HEIGHLIGHT_VAL, val);
            }
        }

        public float GetHeighlightValue() {
            // Reads through Model's Renderer rather than the cached ModelRenderer, and returns 0
            // when there is no model or renderer.
            if (CheckForRenderer(Model)) {
                return Model.GetComponent<Renderer>().material.GetFloat(Skinner.HEIGHLIGHT_VAL);
            }
            return 0;
        }

        public void ShowActiveProgress(TileActiveProgressType type) {
            _progressInner.SetActive(false);
            _progressOuter.SetActive(false);

            // A negative dot means the inner progress axis opposes Direction.right, so inner is
            // shown for Left. At 0 or above, outer serves Left and inner serves Right. Both
            // objects are hidden first, so any other type leaves both hidden and AtRisk untouched.
            // Left and Right need InitAtRisk to have run, since they rotate AtRisk.
            var axisDot = Vector3.Dot(Direction.right, _progressInner.transform.right);
            var target = _progressInner;
            var inverse = _progressOuter;
            if (axisDot >= 0) {
                inverse = _progressInner;
                target = _progressOuter;
            }

            switch (type) {
                case TileActiveProgressType.Left:
                    target.SetActive(true);
                    AtRisk.transform.rotation = Quaternion.LookRotation(-Direction.right, Direction.up);
                    break;
                case TileActiveProgressType.Right:
                    inverse.SetActive(true);
                    AtRisk.transform.rotation = Quaternion.LookRotation(Direction.right, Direction.up);
                    break;
            }
        }

        public void SetAtRiskState(TileAtRiskStateType type) {
            // Silently ignored until InitAtRisk has created the controller.
            if (AtRisk != null) {
                AtRisk.SetAtRiskState(type);
            }
        }

        public void SetTextOfExtraObject(string text) {
            if (TileExtraObject != null) {
                TileExtraObject.SetText(text);
            }
        }

        public void SetExtraObjectActiveState(bool isActive) {
            if (TileExtraObject != null) {
                TileExtraObject.gameObject.SetActive(isActive);
            }
        }

        public void InitTileText(GameObject prefab, bool uvFlip) {
            // Copies Direction's Euler angles and adds 180° about Y when uvFlip is set, so the
            // text turns with the flipped tile. The text is spawned at the tile's position and
            // parented to it.
            var newRot = Quaternion.Euler(Direction.rotation.eulerAngles + Vector3.up * 180 * (uvFlip ? 1 : 0));
            var tileText = Instantiate(prefab.gameObject, transform.position, newRot, transform);
            TileExtraObject = tileText.GetComponent<Extras.TileTextSteal>();
            (TileExtraObject as Extras.TileTextSteal).Init();
        }

        public void InitTileGachaText(GameObject prefab, bool uvFlip) {
            var newRot = Quaternion.Euler(Direction.rotation.eulerAngles + Vector3.up * 180 * (uvFlip ? 1 : 0));
            var tileText = Instantiate(prefab.gameObject, transform.position, newRot, transform);
            // Same placement as InitTileText, but no Init call is made on the gacha text.
            TileExtraObject = tileText.GetComponent<Extras.TileTextGacha>();
        }

        public void InitExtras(TileType type, TileConfigExtras extras, bool flipUv) {
            // The old extra is destroyed first. For any type other than Steal or Gatcha nothing
            // replaces it, and the destroyed reference then compares equal to null under Unity's
            // == override, so the extra-object setters skip it.
            if (TileExtraObject != null) {
                DestroyImmediate(TileExtraObject.gameObject);
            }
            if (type == TileType.Steal) {
                InitTileText(extras.TextFabSteal, flipUv);
            }
            if (type == TileType.Gatcha) {
                InitTileGachaText(extras.TextFabGacha, flipUv);
            }
        }
    }
}
