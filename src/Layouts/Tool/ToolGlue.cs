/*
 * Manages the tool's glue decoration items: recreates them from saved glue definitions, adds
 * random ones, and rebuilds their models when the theme changes. It also keeps a single outer glue
 * object placed at the origin under this transform. Each item's type is decoded from its model
 * name. That model name later decides which theme model SetTheme picks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Layouts.Definitions;
using BoardKings.Layouts.Theme;
using UnityEngine;

namespace BoardKings.Layouts.Tool
{
    public class ToolGlue : BaseGlue
    {
        public GameObject OuterGlue;
        public GameObject FabGlueItem;
        public List<ToolGlueItem> Glue;

        public bool ShowGizmos = true;
        public bool ShowTypes = true;

        /// <summary>
        /// Replaces any previous outer glue. A null prefab just removes it.
        /// </summary>
        public void InitOuterGlue(GameObject prefabGlue)
        {
            if (OuterGlue != null)
            {
                DestroyImmediate(OuterGlue);
            }

            if (prefabGlue != null)
            {
                OuterGlue = Instantiate(prefabGlue, Vector3.zero, Quaternion.identity, transform);
            }
        }

        /// <summary>
        /// Clear runs first. Each item copies the definition's world pose, and its type is decoded
        /// from the definition's model name. No body model is built here; SetTheme creates the
        /// bodies.
        /// </summary>
        public void Init(DefinitionGlue[] glueDefinitions)
        {
            Clear();

            foreach (DefinitionGlue definitionGlue in glueDefinitions)
            {
                var item = Instantiate(FabGlueItem);
                item.transform.parent = transform;
                item.transform.position = definitionGlue.transform.position;
                item.transform.rotation = definitionGlue.transform.rotation;

                var script = item.GetComponent<ToolGlueItem>();


                GlueItemType type = DecoderOfTypes.GlueNameToType(definitionGlue.ModelName);
                script.Type = type;
                // indexMainType is the type's position in the Enum.GetNames array, while
                // GlueTypeSizeResolt stores the enum's underlying integer value.
                script.indexMainType = Enum.GetNames(typeof(GlueItemType)).ToList().IndexOf(type.ToString());
                script.prevType = type;
                script.GlueTypeSizeResolt = (int)type;
                script.ModelName = definitionGlue.ModelName;

                item.name = "Glue_" + type.ToString();

                Glue.Add(script);
            }
        }

        public void GetGlues()
        {
            Glue = transform.GetComponentsInChildren<ToolGlueItem>().ToList();
        }

        public void Clear()
        {
            LayoutToolHelper.ClearChilds(transform);
            Glue.Clear();
        }

        /// <summary>
        /// Creates count items at random spots in a 12 by 12 square around the world origin at y =
        /// 0, each with a random type and variant. A count of zero or less returns an empty list.
        /// </summary>
        public List<GameObject> AddNew(int count)
        {
            List<GameObject> items = new List<GameObject>();

            for (int i = 0; i < count; i++)
            {
                var item = Instantiate(FabGlueItem);
                item.transform.parent = transform;
                item.transform.position = new Vector3(UnityEngine.Random.Range(-6f, 6f), 0f, UnityEngine.Random.Range(-6f, 6f));
                item.transform.localScale = Vector3.one;
                var script = item.GetComponent<ToolGlueItem>();
                script.InitRandomGlue();
                Glue.Add(script);
                items.Add(script.gameObject);
            }

            return items;
        }

        /// <summary>
        /// For each item, the old body is destroyed and the first theme model whose name contains
        /// the full ModelName is used, selecting that variant. Failing that, the first model
        /// containing the text before the first underscore is used with variant index 0, so a
        /// ModelName of Rock_02 would fall back to a model containing Rock. Items matching neither
        /// are left without a body.
        /// </summary>
        public void SetTheme(ThemeGlueData themeData, GameObject outerGlue)
        {
            foreach (ToolGlueItem itGlue in Glue)
            {
                if (itGlue.Body != null)
                {
                    DestroyImmediate(itGlue.Body);
                }

                foreach (var itModel in themeData.Models)
                {

                    if (itModel.name.Contains(itGlue.ModelName))
                    {
                        itGlue.Body = InitModel(itModel, itGlue.transform);

                        itGlue.GetSubVariations(itGlue.Type);
                        // IndexOf gives -1 when the ModelName is not among the trimmed variant
                        // names.
                        itGlue.subTypeIndex = itGlue.subTypeNames.ToList().IndexOf(itGlue.ModelName);


                        break;
                    }
                }

                if (itGlue.Body == null)
                {
                    string typeName = itGlue.ModelName.Split("_".ToCharArray(), 2)[0];

                    foreach (var itModel in themeData.Models)
                    {

                        if (itModel.name.Contains(typeName))
                        {
                            itGlue.Body = InitModel(itModel, itGlue.transform);
                            itGlue.subTypeIndex = 0;
                            itGlue.GetSubVariations(itGlue.Type);
                            break;
                        }
                    }
                }
            }

            // The outer glue is replaced after all items, using the passed prefab rather than
            // anything from themeData.
            InitOuterGlue(outerGlue);
        }
    }
}
