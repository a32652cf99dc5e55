/*
 * Regenerates the component's mesh on every Update, in edit mode too, by reseeding Unity's Random
 * with seed and having the subclass's Generate fill vertices and one triangle index list per
 * submesh. Subclasses record frame points and beam index pairs with Section, then turn the pairs
 * into flat quads with Beams. Because the seed is reset before each Generate, unchanged settings
 * give the same mesh every frame.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
abstract class Construction : MonoBehaviour
{
    public const int MIN_WIDTH = 2;
    public const int MAX_WIDTH = 7;
    public const int MIN_DEPTH = 2;
    public const int MAX_DEPTH = 7;

    [SerializeField]
    protected int seed;
    [SerializeField]
    protected float height = 2, beamThickness;

    protected abstract void Generate(ref List<Vector3> vertices, 
        ref List<List<int>> subMeshIndices);

    protected Vector3 Mult33(Vector3 a, Vector3 b)
    { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }

    /// <summary>
    /// Reads beams as consecutive index pairs into points, so its count must be even. Each beam
    /// becomes four new vertices and two triangles, with indices counted from the vertex count
    /// before the quad was added.
    /// </summary>
    protected void Beams(List<Vector3> points, List<int> beams, 
        Vector3 offset, Vector3 scale,
        ref List<Vector3> vertices, ref List<int> indices)
    {
        for (int i = 0; i < beams.Count; i += 2)
        {
            Vector3 a = Mult33(points[beams[i]], scale) + offset;
            Vector3 b = Mult33(points[beams[i + 1]], scale) + offset;
            Vector3 dir = b - a;

            // Perpendicular to the beam in the XY plane: a beam from (0,0,0) to (0,2,0) gives
            // (1,0,0), so its quad spans x = ±beamThickness at z = -beamThickness.
            Vector3 norm = new Vector3(dir.y, -dir.x, 0).normalized;
            int n = vertices.Count;
            vertices.AddRange(new Vector3[]
            {
                a + norm * beamThickness + Vector3.forward * -beamThickness,
                a - norm * beamThickness + Vector3.forward * -beamThickness,
                b + norm * beamThickness + Vector3.forward * -beamThickness,
                b - norm * beamThickness + Vector3.forward * -beamThickness,
            });
            indices.AddRange(new int[] { n, n + 1, n + 2, n + 1, n + 3, n + 2 });
        }
    }

    /// <summary>
    /// Appends six scaled and offset points for one bay: the unit square corners plus the bottom
    /// and top midpoints. Beam pairs index them from i, the point count on entry. The four outline
    /// beams are always added, and shape only adds braces.
    /// </summary>
    protected void Section(Shapes shape, Vector3 offset, Vector3 scale,
        ref List<Vector3> points, ref List<int> beams)
    {
        int i = points.Count;
        Vector3[] localPoints = new Vector3[]
        {
            Vector3.zero, Vector3.right,
            Vector3.right + Vector3.up, Vector3.up,
            Vector3.right * 0.5f, Vector3.right * 0.5f + Vector3.up
        };

        foreach (Vector3 p in localPoints)
            points.Add(Mult33(p, scale) + offset);

        beams.AddRange(new int[] { i, i + 1, i + 1, i + 2, i + 2, i + 3, i + 3, i });

        // Line is the middle upright. V joins the top corners to the bottom middle, and A joins
        // the bottom corners to the top middle. W and M add the upright to V and A, and Cross uses
        // both diagonals.
        if (shape == Shapes.Line || shape == Shapes.W || shape == Shapes.M)
        {
            beams.Add(i + 4);
            beams.Add(i + 5);
        }
        if (shape == Shapes.V || shape == Shapes.W)
        {
            beams.Add(i + 2);
            beams.Add(i + 4);
            beams.Add(i + 3);
            beams.Add(i + 4);
        }
        if (shape == Shapes.A || shape == Shapes.M)
        {
            beams.Add(i);
            beams.Add(i + 5);
            beams.Add(i + 1);
            beams.Add(i + 5);
        }
        if (shape == Shapes.DiagonalA || shape == Shapes.Cross)
        {
            beams.Add(i);
            beams.Add(i + 2);
        }
        if (shape == Shapes.DiagonalB || shape == Shapes.Cross)
        {
            beams.Add(i + 1);
            beams.Add(i + 3);
        }
    }

    void Update()
    {
        Mesh mesh = GetComponent<MeshFilter>().sharedMesh;
        if (mesh == null)
            mesh = new Mesh();
        // Clearing first drops the old triangles, so a shorter vertex array assigned next cannot
        // leave indices past its end.
        mesh.Clear();

        List<Vector3> vertices = new List<Vector3>();
        List<List<int>> subMeshIndices = new List<List<int>>();

        Random.seed = seed;
        Generate(ref vertices, ref subMeshIndices);
        mesh.vertices = vertices.ToArray();
        mesh.subMeshCount = subMeshIndices.Count;
        for (int i = 0; i < subMeshIndices.Count; i++)
            mesh.SetIndices(subMeshIndices[i].ToArray(), MeshTopology.Triangles, i);
        mesh.RecalculateNormals();
        GetComponent<MeshFilter>().sharedMesh = mesh;
    }

    protected enum Sections
    {
        None,
        Above,
        Below,
        Both
    }

    protected enum Shapes
    {
        None,
        Line,
        DiagonalA,
        DiagonalB,
        Cross,
        V,
        W,
        A,
        M
    }
}
