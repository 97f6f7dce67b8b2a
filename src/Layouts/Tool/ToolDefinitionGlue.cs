/*
 * Component whose only field refers to its ToolGlueItem controller.
 */
using BoardKings.Layouts.Definitions;
using BoardKings.Themes.Data;
using UnityEngine;

namespace BoardKings.Layouts.Tool
{
    public class ToolDefinitionGlue : MonoBehaviour
    {
        public ToolGlueItem Controller;
    }
}
