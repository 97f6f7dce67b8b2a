/*
 * One glue decoration in the tool. It holds its type, chosen variant and body object, and lists
 * the variant models and short names for its type from the current ToolLayout theme. A type change
 * and random initialisation both refresh that list with GetSubVariations, then rebuild the body
 * from the selected variant.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Layouts.Theme;
using UnityEngine;

namespace BoardKings.Layouts.Tool
{
    public class ToolGlueItem : BaseGlue
    {
        public GameObject Body;

        public string ModelName;

        public GlueItemType Type;

        public ToolLayout Layout;

        public GlueItemType prevType;

        public float glueTypeSize;
        public float GlueTypeSizeResolt;

        public int indexMainType;
        public int subTypeIndex;

        public List<GameObject> subTypeModels = new List<GameObject>();
        public List<string> subTypeNames = new List<string>();

        /// <summary>
        /// The variant list comes from the passed type, but the object name and the name trimming
        /// inside GetSubVariations read the Type field. If subTypeIndex is beyond the new list, the
        /// old body is destroyed and nothing replaces it.
        /// </summary>
        public void OnTypeChanged(GlueItemType type)
        {
            GetSubVariations(type);


            gameObject.name = "Glue_" + Type.ToString();

            if (Body != null)
            {
                DestroyImmediate(Body);
            }

            if (subTypeModels.Count > subTypeIndex)
            {
                Body = InitModel(subTypeModels[subTypeIndex], transform);
                ModelName = subTypeNames[subTypeIndex];
            }
        }

        /// <summary>
        /// Picks a uniformly random enum member, since the integer Random.Range excludes its upper
        /// bound, then a random variant. With no variants, the old body is removed and none is
        /// created.
        /// </summary>
        public void InitRandomGlue()
        {
            Array values = Enum.GetNames(typeof(GlueItemType));
            Type = (GlueItemType)(int)Enum.Parse(typeof(GlueItemType), values.GetValue(UnityEngine.Random.Range(0, values.Length)).ToString());

            string[] array = Enum.GetNames(typeof(GlueItemType));
            indexMainType = array.ToList().IndexOf(Type.ToString());

            GetSubVariations(Type);

            gameObject.name = "Glue_" + Type.ToString();

            if (Body != null)
            {
                DestroyImmediate(Body);
            }

            if (subTypeModels.Count > 0)
            {
                subTypeIndex = UnityEngine.Random.Range(0, subTypeModels.Count);
                Body = InitModel(subTypeModels[subTypeIndex], transform);
                ModelName = subTypeNames[subTypeIndex];
            }
        }

        /// <summary>
        /// Finds the scene's ToolLayout on every call and replaces subTypeModels with the theme's
        /// variants for the type. Short names split each model name on underscores and keep the
        /// last part containing Type's name plus the part after it. So Glue_Rock_02 becomes Rock_02
        /// when Type is Rock, and a name with no such part is kept whole.
        /// </summary>
        public void GetSubVariations(GlueItemType type)
        {
            subTypeModels.Clear();
            subTypeNames.Clear();

            Layout = FindObjectOfType<ToolLayout>();
            subTypeModels = ThemeLoader.GetGlueSubVariations(type, Layout.ThemeData.ThemeLayoutData.Glue.Models).ToList();

            foreach (var item in subTypeModels)
            {
                string str = item.name;

                string[] split = str.Split(new char[] { '_' });
                for (int i = 0; i < split.Length; i++)
                {
                    if (split[i].Contains(Type.ToString()))
                    {
                        str = split[i];
                        if (i + 1 <= split.Length - 1)
                        {
                            str += "_" + split[i + 1];
                        }
                    }
                }

                subTypeNames.Add(str);
            }


        }
    }
}
