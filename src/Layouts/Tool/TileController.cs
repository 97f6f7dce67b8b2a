/*
 * Drives one tile's visuals in the layout tool by forwarding every call to its TileBody, looking
 * tile models up by name in the config data's tile model list. SetTileType builds the mesh,
 * materials and extras for a tile type. The option methods then change highlight, steal effects,
 * at-risk animations and progress display on the body that has already been built.
 */
using System;
using BoardKings.Layouts.Definitions;
using BoardKings.Layouts.Extras;
using BoardKings.Themes.Data;
using BoardKings.Utils;
using UnityEngine;

namespace BoardKings.Layouts.Tool
{
    public class TileController : MonoBehaviour
    {
        public SO_TileConfigData ConfigData;
        public TileBody Body;

        /// <summary>
        /// Renames the object after the type and builds the mesh from the named model before the
        /// body and progress materials are applied. Extras for the type are created last, from the
        /// config's extras list.
        /// </summary>
        public void SetTileType(TileType type, TileMaterials materials, bool flipUv, string modelName)
        {
            gameObject.name = "Tile_" + type.ToString();

            Body.SetupTileMesh(type,flipUv, modelName, ConfigData.Data.Models.Tiles);
            Body.SetModelMaterial(materials.Body);
            Body.SetProgresseslMaterial(materials.Progress);

            Body.InitExtras(type, ConfigData.Data.Extras, flipUv);
        }

        public void SetTileMaterial(Material mat)
        {
            Body.SetModelMaterial(mat);
        }


        /// <summary>
        /// Matches the model by exact name. When no tile model has that name, nothing changes and
        /// the current model stays.
        /// </summary>
        public void SetModel(string modelName)
        {
            var model = ConfigData.Data.Models.Tiles.Find(x => x.name == modelName);

            if (model != null)
            {
                Body.InitModel(model);
                Body.SetupModel(ConfigData);
            }
        }

        #region Options
        /// <summary>
        /// Does nothing until the body has a model renderer.
        /// </summary>
        public void SetHeighlight(float value)
        {
            if (Body.ModelRenderer != null)
            {
                Skinner.SetHighlight(Body.ModelRenderer, value);
            }
        }

        /// <summary>
        /// Acts only when the extra object is a TileTextSteal. A missing extra object, or an extra
        /// of any other kind, is ignored.
        /// </summary>
        public void SetStealFxActiveState(bool active)
        {
            if (Body.TileExtraObject != null)
            {
                TileTextSteal steal = Body.TileExtraObject as TileTextSteal;
                if (steal != null)
                {
                    steal.ActivateFX(active);
                }
            }
        }

        public void SetText(string text)
        {
            Body.SetTextOfExtraObject(text);
        }

        public void HideExtraObject()
        {
            Body.SetExtraObjectActiveState(false);
        }

        public void ShowExtraObject()
        {
            Body.SetExtraObjectActiveState(true);
        }

        /// <summary>
        /// Open switches the mesh to the open-steal variant, and closed rebuilds the regular Steal
        /// mesh. Both branches treat the extra object as a TileTextSteal. With no extra object,
        /// nothing happens at all, not even the mesh change.
        /// </summary>
        public void SetStealState(bool isOpen, bool flipUv,string modelName)
        {
            if (Body.TileExtraObject != null)
            {

                if (isOpen)
                {
                    Skinner.ApplyTileTypeOpenSteal(Body.ModelRenderer,flipUv, modelName, ConfigData.Data.Models.Tiles);
                    (Body.TileExtraObject as TileTextSteal).SetStealStateOpen();
                }
                else
                {
                    Skinner.SetUpMeshByType(Body.ModelRenderer, TileType.Steal,flipUv, modelName, ConfigData.Data.Models.Tiles);
                    (Body.TileExtraObject as TileTextSteal).SetStealStateClose();
                }

            }
        }

        public void SetTileAtRiskState(TileAtRiskStateType type)
        {
            Body.SetAtRiskState(type);
        }

        public void AnimateAtRiskOpen()
        {
            Body.AtRisk.Open();
        }

        public void AnimateAtRiskClose()
        {
            Body.AtRisk.Close();
        }

        public void AnimateAtRiskHalf()
        {
            Body.AtRisk.Half();
        }

        public void SetActiveProgressType(TileActiveProgressType type)
        {
            Body.ShowActiveProgress(type);
        }

        /// <summary>
        /// If modelName matches no tile model, Find returns null and that null is passed on to the
        /// body.
        /// </summary>
        public void SetProgressUv(bool flip,string modelName)
        {
            var model = ConfigData.Data.Models.Tiles.Find(x => x.name == modelName);
            Body.SetProgressUv(flip, model);
        }

        public void SetProgressColors(Color color)
        {
            Body.SetProgressColor(color);
        }

        public void SetProgressValue(float value)
        {
            Body.SetProgressValue(value);
        }
        #endregion

    }
}
