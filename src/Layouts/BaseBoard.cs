/*
 * Builds and skins a game board. InitModel instantiates the layout's board prefab under this
 * object, then looks up its body renderer, nav-mesh filter and mask. SetTheme builds a material
 * from the theme and that mask and applies it to the body renderer. Call InitModel before
 * SetTheme, or the mask and renderer are the ones set in the inspector.
 */
using BoardKings.Layouts.Theme;
using BoardKings.Layouts.Tool;
using UnityEngine;

// ReSharper disable once CheckNamespace
namespace BoardKings.Layouts
{
	public class BaseBoard : MonoBehaviour
	{
		#region Public fields

		public GameObject BoardModel;
		public Renderer BodyRenderer;
		public MeshFilter NavMeshFilter;
		public Texture2D Mask;

		#endregion

		#region Protected Fields

		protected Material boardMaterial;

		#endregion

		#region BaseBoard

		public virtual void SetTheme(ThemeBoardData themeData)
		{
			boardMaterial = Skinner.PrepareBoarMaterial(themeData, Mask);

			if (BodyRenderer != null)
			{
				BodyRenderer.material = boardMaterial;
			}
		}

		public virtual void InitModel(BoardLayoutData data)
		{
			if(data.Board != null)
			{
				BoardModel = Instantiate(data.Board, Vector3.zero, Quaternion.identity, transform);
				BoardModel.transform.localScale = Vector3.one;

				BodyRenderer = LayoutToolHelper.FindInChilds(BoardModel.transform, data.RendererName).GetComponent<Renderer>();
				NavMeshFilter = LayoutToolHelper.FindInChilds(BoardModel.transform, data.NavMeshFilterName).GetComponent<MeshFilter>();

				Mask = data.Mask;
			}
		}

		#endregion
	}
}
