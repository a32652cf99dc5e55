/*
 * Builds a box room frame from four walls, a floor and a ceiling, filling four submeshes in the
 * order beams, walls, floor, windows. Each wall is a row of random bays over a solid quad. A bay
 * can have up to two 20% bands, a body section and a window quad. Generate rotates and shifts each
 * wall around a footprint centred on x = 0 that runs from z = 0 to depth.
 */
using UnityEngine;
using System.Collections.Generic;

class Room : Construction
{
    /// <summary>
    /// Stacks one bay: Below takes the bottom 0.2 of scale.y, Above takes the top 0.2, and the body
    /// fills the rest. With Both the body covers 0.2 to 0.8, with Below it covers 0.2 to 1, and
    /// with Above it covers 0 to 0.8.
    /// </summary>
    void Piece(Shapes body, Shapes above, Shapes below, Sections sections, Vector3 offset, Vector3 scale,
        ref List<Vector3> points, ref List<int> beams, ref List<Vector3> windows)
    {
        float size = 1, aboveY = 0;
        if (sections == Sections.Below || sections == Sections.Both)
        {
            Section(below, new Vector3(offset.x, offset.y + scale.y * 0, offset.z), new Vector3(scale.x, scale.y * 0.2f, scale.z), ref points, ref beams);
            aboveY = 0.2f;
            size -= 0.2f;
        }
        if (sections == Sections.Above || sections == Sections.Both)
        {
            Section(above, new Vector3(offset.x, offset.y + scale.y * 0.8f, offset.z), new Vector3(scale.x, scale.y * 0.2f, scale.z), ref points, ref beams);
            size -= 0.2f;
        }
        Section(body, new Vector3(offset.x, offset.y + scale.y * aboveY, offset.z), new Vector3(scale.x, scale.y * size, scale.z), ref points, ref beams);

        // Windows sit 1.5 beam thicknesses toward -z, in front of the beam quads at
        // -beamThickness.
        offset -= Vector3.forward * beamThickness * 1.5f;

        // When there is no lower band, the body is None and the bay is one unit wide, the quad
        // spans x 0.2 to 0.8 and y 0 to 0.7. Corners go bottom-left, top-left, bottom-right,
        // top-right, the order Wall's triangles expect.
        if ((sections == Sections.Above || sections == Sections.None) && body == Shapes.None && scale.x == 1)
        {
            Vector3[] winParts = new Vector3[]
            {
                Vector3.zero + Vector3.right * 0.2f,
                Vector3.right * 0.2f + Vector3.up * 0.7f,
                Vector3.right * 0.8f,
                Vector3.right * 0.8f + Vector3.up * 0.7f,
            };
            foreach (Vector3 p in winParts)
                windows.Add(Mult33(p, scale) + offset);
        }
        if (sections == Sections.Both || sections == Sections.Below)
        {
            // When there is a lower band and the body is None, a centred quad from 0.3 to 0.7 on
            // both axes is added at any bay width.
            if (body == Shapes.None)
            {
                Vector3[] winParts = new Vector3[]
                {
                    Vector3.right * 0.3f + Vector3.up * 0.3f,
                    Vector3.right * 0.3f + Vector3.up * 0.7f,
                    Vector3.right * 0.7f + Vector3.up * 0.3f,
                    Vector3.right * 0.7f + Vector3.up * 0.7f,
                };
                foreach (Vector3 p in winParts)
                    windows.Add(Mult33(p, scale) + offset);
            }
        }
    }

    void Wall(int width, ref List<Vector3> vertices, ref List<int> beamIndices, 
        ref List<int> wallIndices, ref List<int> windowIndices)
    {
        List<Vector3> points = new List<Vector3>();
        List<int> beams = new List<int>();
        List<Vector3> windows = new List<Vector3>();

        float lastX = 0;
        for (int x = 1; x <= width; x++)
        if (Random.value < 0.5f || x == width)
        {
            // The body shape is 0 to 14 minus 7, clamped at 0, so None comes up 8 times in 15 and
            // each of Line to A comes up once in 15. Bands use 0 to 7. Sections use 0 to 2, which
            // gives None, Above or Below.
            Shapes type = (Shapes)Mathf.Max(Random.Range(0, 15) - 7, 0), above = (Shapes)Random.Range(0, 8),
                below = (Shapes)Random.Range(0, 8);
            Sections sections = (Sections)Random.Range(0, 3);
            Piece(type, above, below, sections,
                new Vector3(lastX, 0, 0), new Vector3(x - lastX, height, 0), ref points, ref beams, ref windows);
            lastX = x;
        }

        Beams(points, beams, Vector3.zero, Vector3.one, 
            ref vertices, ref beamIndices);

        int i = vertices.Count;
        vertices.AddRange(new Vector3[]
        {
            new Vector3(0, 0, 0), new Vector3(0, height, 0),
            new Vector3(width, 0, 0), new Vector3(width, height, 0),
        });
        // The solid wall quad spans 0 to width and 0 to height at z = 0, behind the beams and
        // windows.
        wallIndices.AddRange(new int[] { i, i + 1, i + 2, i + 3, i + 2, i + 1 });

        i = vertices.Count;
        vertices.AddRange(windows);
        // Piece adds windows only in groups of four, so each group becomes one two-triangle quad.
        for (int w = i; w + 3 < vertices.Count; w += 4)
            windowIndices.AddRange(new int[] { w, w + 1, w + 2, w + 3, w + 2, w + 1 });
    }

    protected override void Generate(ref List<Vector3> vertices, 
        ref List<List<int>> subMeshIndices)
    {
        List<int> beams = new List<int>();
        List<int> walls = new List<int>();
        List<int> windows = new List<int>();
        List<int> floor = new List<int>();
        subMeshIndices.Add(beams);
        subMeshIndices.Add(walls);
        subMeshIndices.Add(floor);
        subMeshIndices.Add(windows);

        int width = Random.Range(MIN_WIDTH, MAX_WIDTH);
        int depth = Random.Range(MIN_DEPTH, MAX_DEPTH);

        int i = vertices.Count;
        Wall(width, ref vertices, ref beams, ref walls, ref windows);
        for (int j = i; j < vertices.Count; j++)
            vertices[j] += new Vector3(-width * 0.5f, 0, 0);

        i = vertices.Count;
        Wall(width, ref vertices, ref beams, ref walls, ref windows);
        for (int j = i; j < vertices.Count; j++)
        {
            vertices[j] = Quaternion.Euler(0, 180, 0) * vertices[j];
            vertices[j] += new Vector3(width * 0.5f, 0, depth);
        }

        i = vertices.Count;
        // Side walls use depth and the same -90 and +90 degree turns as the roof's vertical
        // gables, which places them at x = width/2 and x = -width/2.
        Wall(depth, ref vertices, ref beams, ref walls, ref windows);
        for (int j = i; j < vertices.Count; j++)
        {
            vertices[j] = Quaternion.Euler(0, -90, 0) * vertices[j];
            vertices[j] += new Vector3(width * 0.5f, 0, 0);
        }

        i = vertices.Count;
        Wall(depth, ref vertices, ref beams, ref walls, ref windows);
        for (int j = i; j < vertices.Count; j++)
        {
            vertices[j] = Quaternion.Euler(0, 90, 0) * vertices[j];
            vertices[j] += new Vector3(-width * 0.5f, 0, depth);
        }

        i = vertices.Count;
        // The first four vertices form the floor at y = 0, and the last four form the ceiling at y
        // = height.
        vertices.AddRange(new Vector3[]
        {
            new Vector3(-width * 0.5f, 0, 0), new Vector3(width * 0.5f, 0, 0),
            new Vector3(-width * 0.5f, 0, depth), new Vector3(width * 0.5f, 0, depth),
            new Vector3(-width * 0.5f, height, depth), new Vector3(width * 0.5f, height, depth),
            new Vector3(-width * 0.5f, height, 0), new Vector3(width * 0.5f, height, 0),
        });
        floor.AddRange(new int[]
        {
            i, i + 1, i + 2,
            i + 3, i + 2, i + 1,
            i + 4, i + 5, i + 6,
            i + 7, i + 6, i + 5,
        });
    }
}
