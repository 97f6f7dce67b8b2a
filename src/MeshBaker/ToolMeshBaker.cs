/*
 * Bakes the filters gathered by GetAndSortFilters, so that call must come before Bake. Bake first
 * reverts any earlier bake. Then, for each material, it joins that material's meshes into a new
 * child object and disables the originals' renderers. _baked holds those children for Revert and
 * ShowHide. The baked children carry a MeshFilter and a MeshRenderer, so gathering while they
 * exist would include them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BoardKings.MeshBaker
{
    /// <summary>
    /// Merges the meshes under this object into one mesh per material, and hides the originals;
    /// Revert brings the originals back.
    /// </summary>
    public class ToolMeshBaker : MonoBehaviour
    {
        private const string BAKED_NAME = "Baked_";

        private List<MeshFilter> _filters = new List<MeshFilter>();
        private readonly List<GameObject> _baked = new List<GameObject>();

        public void GetAndSortFilters()
        {
            // Inactive children are included; sorting by material name sets the order in which
            // GroupBy creates the baked objects.
            _filters = GetComponentsInChildren<MeshFilter>(true)
                .Where(filter => filter.sharedMesh != null && filter.GetComponent<MeshRenderer>() != null)
                .OrderBy(filter => MaterialName(filter))
                .ToList();
        }

        public void Bake()
        {
            // Reverting first destroys earlier baked objects and re-enables the originals, so
            // repeated bakes don't stack.
            Revert();
            foreach (var group in _filters.GroupBy(filter => filter.GetComponent<MeshRenderer>().sharedMaterial))
            {
                var vertices = new List<Vector3>();
                var normals = new List<Vector3>();
                var uv = new List<Vector2>();
                var colors = new List<Color>();
                var triangles = new List<int>();

                foreach (MeshFilter filter in group)
                {
                    Mesh mesh = filter.sharedMesh;
                    // Each mesh's triangle indices are shifted by the number of vertices already
                    // merged: if the first mesh has 4 vertices, the second mesh's index 0 becomes
                    // 4.
                    int offset = vertices.Count;
                    foreach (Vector3 vertex in mesh.vertices)
                    {
                        // Each vertex goes from its filter's local space through world space into
                        // this object's local space, so the baked child at identity transform
                        // draws in place.
                        vertices.Add(transform.InverseTransformPoint(filter.transform.TransformPoint(vertex)));
                    }
                    // Missing channels are padded to the vertex count so the merged arrays stay
                    // aligned; colours use white because a new Color array would be transparent
                    // black.
                    normals.AddRange(mesh.normals.Length == mesh.vertices.Length ? mesh.normals : new Vector3[mesh.vertices.Length]);
                    uv.AddRange(mesh.uv.Length == mesh.vertices.Length ? mesh.uv : new Vector2[mesh.vertices.Length]);
                    colors.AddRange(mesh.colors.Length == mesh.vertices.Length ? mesh.colors : White(mesh.vertices.Length));
                    triangles.AddRange(mesh.triangles.Select(index => index + offset));
                    filter.GetComponent<MeshRenderer>().enabled = false;
                }

                var bakedMesh = new Mesh
                {
                    vertices = vertices.ToArray(),
                    normals = normals.ToArray(),
                    uv = uv.ToArray(),
                    colors = colors.ToArray(),
                    triangles = triangles.ToArray()
                };
                bakedMesh.RecalculateBounds();

                // A null material forms its own group and is named None.
                var baked = new GameObject(BAKED_NAME + (group.Key != null ? group.Key.name : "None"));
                baked.transform.parent = transform;
                baked.transform.localPosition = Vector3.zero;
                baked.transform.localRotation = Quaternion.identity;
                baked.transform.localScale = Vector3.one;
                baked.AddComponent<MeshFilter>().sharedMesh = bakedMesh;
                baked.AddComponent<MeshRenderer>().sharedMaterial = group.Key;
                _baked.Add(baked);
            }
        }

        public void Revert()
        {
            foreach (GameObject baked in _baked)
            {
                Destroy(baked);
            }
            _baked.Clear();
            foreach (MeshFilter filter in _filters.Where(filter => filter != null))
            {
                filter.GetComponent<MeshRenderer>().enabled = true;
            }
        }

        public void ShowHide(bool show)
        {
            // Before a bake, ShowHide toggles the originals; after one, it toggles only the baked
            // objects, and the originals stay hidden.
            if (_baked.Count == 0)
            {
                foreach (MeshFilter filter in _filters.Where(filter => filter != null))
                {
                    filter.GetComponent<MeshRenderer>().enabled = show;
                }
                return;
            }
            foreach (GameObject baked in _baked)
            {
                baked.GetComponent<MeshRenderer>().enabled = show;
            }
        }

        private static string MaterialName(MeshFilter filter)
        {
            Material material = filter.GetComponent<MeshRenderer>().sharedMaterial;
            return material != null ? material.name : string.Empty;
        }

        private static Color[] White(int count)
        {
            return Enumerable.Repeat(Color.white, count).ToArray();
        }
    }
}
