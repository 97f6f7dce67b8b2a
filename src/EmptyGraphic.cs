/*
 * A Graphic that builds an empty mesh, so it renders nothing.
 */
using UnityEngine.UI;

public class EmptyGraphic : Graphic
{
	protected override void OnPopulateMesh(VertexHelper vh)
	{
		vh.Clear();
	}
}
