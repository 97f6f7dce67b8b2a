/*
 * Editor-side board that draws translucent wire boxes and icons at its layout anchors and rebuilds
 * itself from a layout connections config. Init removes the previous board object and copies the
 * mask. It creates the board model only when the config has one. It then copies each anchor
 * transform from the config's layout onto the matching local anchor. The gizmos therefore show
 * wherever Init last placed the anchors.
 */
using BoardKings.Layouts.Definitions;
using UnityEngine;

namespace BoardKings.Layouts.Tool
{
    public class ToolBoard : BaseBoard
    {
        public LayoutAnchors Anchors;
        public bool ShowGizmos;

        /// <summary>
        /// Only some anchors are drawn. PoliceDoors, PiggyBankDoors and TrainStationDoors are
        /// copied in Init but get no gizmo.
        /// </summary>
        private void OnDrawGizmos()
        {
            if (ShowGizmos == true)
            {
                DrawGizmo(Anchors.CardPile, "CardPile", Vector3.one, Color.blue);
                DrawGizmo(Anchors.TrainWarp, "TrainLocation", Vector3.one, Color.green);
                DrawGizmo(Anchors.Mayor, "Mayor", Vector3.one, Color.red);
                DrawGizmo(Anchors.TownhallDoors, "TownhallDoor", Vector3.one, Color.magenta);
                DrawGizmo(Anchors.DiceLand, "Dice", Vector3.one, Color.cyan);

                DrawGizmo(Anchors.PoliceChief, "PoliceChief", Vector3.one, Color.cyan);
                DrawGizmo(Anchors.PiggybankBunny, "PiggybankBunny", Vector3.one, Color.cyan);
                DrawGizmo(Anchors.TrainConductor, "TrainConductor", Vector3.one, Color.cyan);
            }
        }

        /// <summary>
        /// Sets the gizmo matrix to the anchor's position, rotation and scale, so the cube centre
        /// (0, size.y/2, 0) puts the box on the anchor's floor in local space. With size one, a
        /// unit cube rests on the anchor. The icon sits in world space, half the height above the
        /// anchor. The matrix goes back to identity so later gizmo drawing is not transformed.
        /// </summary>
        public void DrawGizmo(Transform trans, string iconName, Vector3 size, Color color)
        {
            if (trans != null)
            {
                Gizmos.matrix = Matrix4x4.TRS(trans.position, trans.rotation, trans.localScale);
                // Alpha is always 0.3, whatever alpha the passed colour has.
                Gizmos.color = new Color(color.r, color.g, color.b, 0.3f);
                Gizmos.DrawWireCube(new Vector3(0, size.y / 2, 0), size);
                Gizmos.DrawIcon(trans.position + Vector3.up * size.y / 2, iconName);
                Gizmos.matrix = Matrix4x4.identity;
            }
        }

        /// <summary>
        /// Destroys the board model if one is set. Otherwise it removes only the first child, so
        /// each call removes at most one object.
        /// </summary>
        public void Clear()
        {
            if (BoardModel != null)
            {
                DestroyImmediate(BoardModel);
            }
            else if (transform.childCount > 0)
            {
                DestroyImmediate(transform.GetChild(0).gameObject);
            }
        }

        public void Init(SO_LayoutConnections config)
        {
            // Clear runs first so the old board object is gone before a new model is made.
            Clear();

            Mask = config.BoardData.Mask;

            // InitModel is called only when the config provides a board object. Without one, the
            // board stays empty but the anchors are still copied.
            if (config.BoardData.Board != null)
            {
                InitModel(config.BoardData);
            }

            LayoutToolHelper.CoppyTransformParams(config.Layout.Anchors.DiceLand, Anchors.DiceLand);
            LayoutToolHelper.CoppyTransformParams(config.Layout.Anchors.CardPile, Anchors.CardPile);
            LayoutToolHelper.CoppyTransformParams(config.Layout.Anchors.TrainWarp, Anchors.TrainWarp);
            LayoutToolHelper.CoppyTransformParams(config.Layout.Anchors.Mayor, Anchors.Mayor);
            LayoutToolHelper.CoppyTransformParams(config.Layout.Anchors.TownhallDoors, Anchors.TownhallDoors);
            LayoutToolHelper.CoppyTransformParams(config.Layout.Anchors.PoliceChief, Anchors.PoliceChief);
            LayoutToolHelper.CoppyTransformParams(config.Layout.Anchors.PoliceDoors, Anchors.PoliceDoors);
            LayoutToolHelper.CoppyTransformParams(config.Layout.Anchors.PiggybankBunny, Anchors.PiggybankBunny);
            LayoutToolHelper.CoppyTransformParams(config.Layout.Anchors.PiggyBankDoors, Anchors.PiggyBankDoors);
            LayoutToolHelper.CoppyTransformParams(config.Layout.Anchors.TrainConductor, Anchors.TrainConductor);
            LayoutToolHelper.CoppyTransformParams(config.Layout.Anchors.TrainStationDoors, Anchors.TrainStationDoors);
        }
    }
}
