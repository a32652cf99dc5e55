/*
 * Builds a pitched roof frame from two triangular gable ends and two sloped quads between them,
 * filling three submeshes in the order beams, gable walls, slopes. Each gable is a row of randomly
 * braced bays whose tops are skewed to meet at one apex. Horizontal types put the gables at z = 0
 * and z = depth. Vertical types put them at x = ±width/2. Cross is last in the enum, so it passes
 * both branch tests and builds all four.
 */
using UnityEngine;
using System.Collections.Generic;

class Roof : Construction
{
	[SerializeField]
	RoofType roofType = RoofType.LeftHorizontal;
	[SerializeField]
	int widthOverride = -1, depthOverride = -1;

	enum RoofType
	{
		LeftHorizontal,
		Horizontal,
		RightHorizontal,

		LeftVertical,
		Vertical,
		RightVertical,

		Cross,
	}

	/// <summary>
	/// Builds one gable in local space from x = 0 to width at z = 0. A bay closes at each integer x
	/// with probability one half and always at width. Shapes come from Random.Range(0, 8), the
	/// values None through A.
	/// </summary>
	void Cap(int width, bool flip,
        ref List<Vector3> vertices,
        ref List<int> beamIndices,
        ref List<int> wallIndices)
	{
		List<Vector3> points = new List<Vector3>();
		List<int> beams = new List<int>();

		float lastX = 0;
		for (int x = 1; x <= width; x++)
		if (Random.value < 0.5f || x == width)
		{
			Section((Shapes)Random.Range(0, 8), new Vector3(lastX, 0, 0),
                new Vector3(x - lastX, height, 0), ref points, ref beams);
			lastX = x;
		}

		// The apex lands at x = width * rightness. Centred types use 0.5. Otherwise the value is 1
		// when the type is a Right one XOR flip, so a flipped cap, which the caller turns 180
		// degrees, still puts its apex on the same world side.
		float rightness = 0;
		if (roofType == RoofType.Horizontal || roofType == RoofType.Vertical || roofType == RoofType.Cross)
			rightness = 0.5f;
		else if ((roofType == RoofType.RightHorizontal || roofType == RoofType.RightVertical) != flip)
			rightness = 1;
		for (int v = 0; v < points.Count; v++)
		{
			// pull is 0 at the base and 1 at the top, so base points keep their x and top points
			// all move to the apex. With width 4 and rightness 0.5, top points at x = 0, 2 and 4
			// all land on x = 2.
			float pull = points[v].y / height, stay = 1 - pull;
			points[v] = new Vector3(points[v].x * stay + width * pull * rightness, points[v].y, points[v].z);
		}

		Beams(points, beams, Vector3.zero, Vector3.one, ref vertices, ref beamIndices);

		int w = vertices.Count;
		vertices.AddRange(new Vector3[]
		{
			new Vector3(width, 0, 0),
			new Vector3(0, 0, 0),
			new Vector3(width * rightness, height, 0),
		});
		wallIndices.AddRange(new int[] { w, w + 1, w + 2 });
	}

	protected override void Generate(ref List<Vector3> vertices, 
        ref List<List<int>> subMeshIndices)
	{
		List<int> beamIndices = new List<int>();
		List<int> wallIndices = new List<int>();
		subMeshIndices.Add(beamIndices);
		subMeshIndices.Add(wallIndices);
		subMeshIndices.Add(new List<int>());

		// Both draws happen before the overrides apply, so setting an override does not shift
		// later draws. Integer Random.Range excludes its maximum, giving 2 to 6.
		int width = Random.Range(MIN_WIDTH, MAX_WIDTH);
		if (widthOverride > 0) width = widthOverride;
		int depth = Random.Range(MIN_DEPTH, MAX_DEPTH);
		if (depthOverride > 0) depth = depthOverride;
		int i = vertices.Count;

		if (roofType < RoofType.LeftVertical || roofType == RoofType.Cross)
		{
			Cap(width, false, ref vertices, ref beamIndices, ref wallIndices);
			for (int k = i; k < vertices.Count; k++)
				vertices[k] += new Vector3(-width * 0.5f, 0, 0);

			i = vertices.Count;
			Cap(width, true, ref vertices, ref beamIndices, ref wallIndices);
			for (int k = i; k < vertices.Count; k++)
			{
				// A 180 degree turn maps (x, y, z) to (-x, y, -z). For LeftHorizontal, the flipped
				// cap's apex at x = width lands on -width/2, the same as the front apex and the
				// ridge at right = -0.5.
				vertices[k] = Quaternion.Euler(0, 180, 0) * vertices[k];
				vertices[k] += new Vector3(width * 0.5f, 0, depth);
			}

			i = vertices.Count;
			float right = 0;
			if (roofType == RoofType.LeftHorizontal)
				right = -0.5f;
			if (roofType == RoofType.RightHorizontal)
				right = 0.5f;

			vertices.AddRange(new Vector3[]
			{
				new Vector3(width * 0.5f, 0, 0), new Vector3(width * right, height, 0),
				new Vector3(width * 0.5f, 0, depth), new Vector3(width * right, height, depth),
				new Vector3(- width * 0.5f, 0, depth), new Vector3(width * right, height, depth),
				new Vector3(- width * 0.5f, 0, 0), new Vector3(width * right, height, 0),
			});
			subMeshIndices[2].AddRange(new int[]
			{
				i, i + 1, i + 2,
				i + 3, i + 2, i + 1,
				i + 4, i + 5, i + 6,
				i + 7, i + 6, i + 5,
			});

			i = vertices.Count;
		}

		if (roofType >= RoofType.LeftVertical)
		{
			Cap(depth, false, ref vertices, ref beamIndices, ref wallIndices);
			for (int k = i; k < vertices.Count; k++)
			{
				// A -90 degree turn maps local x to z, so this cap runs along x = width/2. The +90
				// turn below maps x to -z, and adding depth brings that cap back to 0..depth at x
				// = -width/2.
				vertices[k] = Quaternion.Euler(0, -90, 0) * vertices[k];
				vertices[k] += new Vector3(width * 0.5f, 0, 0);
			}

			i = vertices.Count;
			Cap(depth, true, ref vertices, ref beamIndices, ref wallIndices);
			for (int k = i; k < vertices.Count; k++)
			{
				vertices[k] = Quaternion.Euler(0, 90, 0) * vertices[k];
				vertices[k] += new Vector3(-width * 0.5f, 0, depth);
			}

			i = vertices.Count;
			float right = 0.5f;
			if (roofType == RoofType.LeftVertical)
				right = 0;
			if (roofType == RoofType.RightVertical)
				right = 1;

			vertices.AddRange(new Vector3[]
			{
				new Vector3(- width * 0.5f, 0, 0), new Vector3(-width * 0.5f, height, depth * right),
				new Vector3(width * 0.5f, 0, 0), new Vector3(width * 0.5f, height, depth * right),
				new Vector3(width * 0.5f, 0, depth), new Vector3(width * 0.5f, height, depth * right),
				new Vector3(- width * 0.5f, 0, depth), new Vector3(-width * 0.5f, height, depth * right),
			});
			subMeshIndices[2].AddRange(new int[]
			{
				i, i + 1, i + 2,
				i + 3, i + 2, i + 1,
				i + 4, i + 5, i + 6,
				i + 7, i + 6, i + 5,
			});

			i = vertices.Count;
		}
	}
}
