/*
 * Rebuilds the glue models under this object from stored node data and a theme. SetTheme reads the
 * nodes that SetData stored, so SetData comes first. Each SetTheme call clears all children and
 * then places one holder per node whose ModelName matches a theme model.
 */
using System.Linq;
using BoardKings.Layouts.Definitions;
using BoardKings.Layouts.Theme;
using UnityEngine;

namespace BoardKings.Layouts.InGame
{
    /// <summary>
    /// Places the board's inner glue: one model of the theme per glue node, by model name.
    /// </summary>
    public class InGameGlueController : BaseGlue
    {
        private DefinitionGlue[] _glueNodes = new DefinitionGlue[0];

        public void SetData(DefinitionGlue[] glueNodes)
        {
            _glueNodes = glueNodes ?? new DefinitionGlue[0];
        }

        public void SetTheme(ThemeGlueData themeData)
        {
            // Children are copied to a list before the loop, so it doesn't walk a hierarchy it is
            // changing; clearing them lets SetTheme run again without duplicating models.
            foreach (Transform child in transform.Cast<Transform>().ToList())
            {
                Destroy(child.gameObject);
            }

            foreach (DefinitionGlue node in _glueNodes)
            {
                // The first model with an exactly equal name wins; a node without such a model
                // gets no holder.
                GameObject fab = themeData.Models.FirstOrDefault(model => model != null && model.name == node.ModelName);
                if (fab == null)
                {
                    continue;
                }

                var holder = new GameObject(node.ModelName).transform;
                holder.parent = transform;
                holder.position = node.transform.position;
                holder.rotation = node.transform.rotation;
                InitModel(fab, holder);
            }
        }
    }
}
