/*
 * Turns a model mesh into a tile mesh by copying it and then rewriting its UVs and vertex colours.
 * Regular and fixed tiles go through SetTile, which may flip the UVs and gives every vertex one
 * colour. The two progress methods rewrite either the alpha or the RGB of the existing colours and
 * keep the other part.
 */
using UnityEngine;

namespace BoardKings.Layouts.Tool
{
    /// <summary>
    /// Builds tile meshes from model meshes; every call works on a copy, so the model asset stays
    /// as it is. Vertex colours carry the tint, and their alpha the atlas cell or progress value.
    /// </summary>
    public static class TilesMeshCtrl
    {
        public static Mesh CopyMeshData(Mesh source)
        {
            var copy = new Mesh();
            // Only these five arrays are carried over; vertices are assigned before triangles
            // because Unity checks triangle indices against the vertex count.
            copy.vertices = source.vertices;
            copy.normals = source.normals;
            copy.uv = source.uv;
            copy.triangles = source.triangles;
            copy.colors = source.colors;
            return copy;
        }

        public static Vector2[] FlipUv(Vector2[] uv)
        {
            var flipped = new Vector2[uv.Length];
            for (int i = 0; i < uv.Length; i++)
            {
                // Mirrors both axes, a half turn of the texture: (0.2, 0.7) becomes (0.8, 0.3).
                flipped[i] = new Vector2(1f - uv[i].x, 1f - uv[i].y);
            }
            return flipped;
        }

        /// <summary>
        /// Only the length of vertices is used, giving one colour per vertex.
        /// </summary>
        public static Color[] SetColors(Color color, Vector3[] vertices)
        {
            var colors = new Color[vertices.Length];
            for (int i = 0; i < colors.Length; i++)
            {
                colors[i] = color;
            }
            return colors;
        }

        /// <summary>
        /// A regular tile sits in cell 0; its position gives it a slight tint of its own.
        /// </summary>
        public static Mesh SetRegularTile(Mesh source, bool flipUv, Vector3 worldPosition)
        {
            // The sine term maps to 0..1, so shade stays in 0.9..1.0; at the origin sin(0) = 0
            // gives 0.95.
            float shade = 0.9f + 0.1f * (Mathf.Sin(worldPosition.x + worldPosition.y + worldPosition.z) * 0.5f + 0.5f);
            return SetTile(source, new Color(shade, shade, shade, 0f), flipUv);
        }

        public static Mesh SetFixedTile(Mesh source, float alpha, bool flipUv)
        {
            return SetTile(source, new Color(1f, 1f, 1f, alpha), flipUv);
        }

        public static Mesh SetProgressValueByVertexAlpha(Mesh source, float value)
        {
            var mesh = CopyMeshData(source);
            var colors = GetColors(mesh);
            for (int i = 0; i < colors.Length; i++)
            {
                colors[i].a = value;
            }
            mesh.colors = colors;
            return mesh;
        }

        public static Mesh SetProgressRGBColor(Mesh source, Color color)
        {
            var mesh = CopyMeshData(source);
            var colors = GetColors(mesh);
            for (int i = 0; i < colors.Length; i++)
            {
                colors[i] = new Color(color.r, color.g, color.b, colors[i].a);
            }
            mesh.colors = colors;
            return mesh;
        }

        private static Mesh SetTile(Mesh source, Color color, bool flipUv)
        {
            var mesh = CopyMeshData(source);
            if (flipUv)
            {
                mesh.uv = FlipUv(mesh.uv);
            }
            mesh.colors = SetColors(color, mesh.vertices);
            return mesh;
        }

        private static Color[] GetColors(Mesh mesh)
        {
            var colors = mesh.colors;
            // Missing or mismatched colours fall back to opaque white, so the progress methods
            // always get one colour per vertex.
            return colors == null || colors.Length != mesh.vertices.Length ? SetColors(Color.white, mesh.vertices) : colors;
        }
    }
}
