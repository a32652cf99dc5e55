/*
 * Builds a row of separate triangles, one per bump, standing side by side along x, and writes it
 * into this object's MeshFilter. NorthenLights resets the build cursors, clears the lists, calls
 * Add once per bump and then GenerateMesh copies the lists into the mesh. Start runs it once, and
 * Update reruns it every frame only outside play mode, so inspector changes show live in the
 * editor.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
[ExecuteInEditMode]
public class MeshGenerator : MonoBehaviour {

	public float width = 0.1f;
	public float height = 0.5f;
	public int nrOfBumps = 10;

	public float wobbleWidth1 = 5;
	public float wobbleHeight1 = 1;
	public float wobbleWidth2 = 9;
	public float wobbleHeight2 = 0.5f;

	private int nrOfVertices = 0;
	private int nrOfBumpsCreated = 0;

	private float bottomLeftX = 0.0f;
	private float bottomLeftY = 0.0f;
	private float bottomLeftZ = 0.0f;

	private float bottomRightX = 0.0f;
	private float bottomRightY = 0.0f;
	private float bottomRightZ = 0.0f;

	private float topX = 0.0f;
	private float topY = 0.0f;
	private float topZ = 0.0f;
	
	private Mesh mesh;
	private List<Vector3> vertices = new List<Vector3>();
	private List<Color> colors = new List<Color>();
	private List<Vector2> uv = new List<Vector2>();
	private List<int> triangles = new List<int>();
	
	void Start ()
	{
		NorthenLights();
	}

	void Update () {

		// In play mode the mesh is built once, by Start.
		if (Application.isPlaying == true) { return; }
		NorthenLights ();
	}

	void NorthenLights()
	{
		nrOfVertices = 0;
		nrOfBumpsCreated = 0;

		bottomLeftX = 0.0f;
		bottomLeftY = 0.0f;
		bottomLeftZ = 0.0f;
		
		bottomRightX = 0.0f;
		bottomRightY = 0.0f;
		bottomRightZ = 0.0f;
		
		topX = 0.0f;
		topY = 0.0f;
		topZ = 0.0f;

		bottomRightX = width;
		topX = width / 2.0f;
		topY = height;

		mesh = GetComponent<MeshFilter>().sharedMesh;

		if (mesh == null) 
		{				
			mesh = new Mesh();
		}

		// Clear also empties the mesh itself, so the mesh must be fetched or created before this
		// call.
		Clear();

		for (int i=0; i<nrOfBumps; i++)
		{
			Add();
		}

		GenerateMesh();
	}

	void Add()
	{
		// Tapers bump height to zero at both ends: the index maps to -10..10, its absolute value
		// from 7 to 10 falls from 1 to 0, and clamping holds the middle at 1. With 10 bumps, bump
		// 0 gets 0, bump 1 gets about 0.67, bump 2 onward 1.
		float height = Remap(nrOfBumpsCreated, 0, nrOfBumps, -10, 10);
		height = Mathf.Abs(height);
		height = Remap(height, 7, 10, 1, 0);
		if(height > 1)height = 1;
		if(height < 0)height = 0;

		float offset = 0.5f + Mathf.Sin(nrOfBumpsCreated / wobbleWidth1) * wobbleHeight1;
		offset = offset + 0.5f + Mathf.Cos(nrOfBumpsCreated / wobbleWidth2) * wobbleHeight2;


		vertices.Add(new Vector3(bottomLeftX, bottomLeftY, bottomLeftZ));
		vertices.Add(new Vector3(bottomRightX, bottomRightY, bottomRightZ));
		
		vertices.Add(new Vector3(topX, (topY+offset)*height, topZ));
		
		float colorRatio = Remap(nrOfBumpsCreated, 0, nrOfBumps, 0, 1);
		colors.Add(new Color(colorRatio, 0,0));
		colors.Add(new Color(colorRatio, 0,0));
		colors.Add(new Color(colorRatio, 1, colorRatio));
		
		bottomLeftX += width;
		bottomRightX += width;
		topX += width;
		
		nrOfVertices += 3;
		nrOfBumpsCreated++;
		
		// Indices go top, right, left for the three vertices just added.
		triangles.Add(nrOfVertices-1);
		triangles.Add(nrOfVertices-2);
		triangles.Add(nrOfVertices-3);
	}

	void GenerateMesh()
	{
		mesh.Clear();
		mesh.vertices = vertices.ToArray();
		mesh.colors = colors.ToArray();
		mesh.triangles = triangles.ToArray();
		mesh.RecalculateNormals ();
		mesh.RecalculateBounds ();

		MeshFilter mf = GetComponent<MeshFilter>();
		mf.sharedMesh = mesh;
	}

	void Clear()
	{
		mesh.Clear();
		vertices.Clear();
		colors.Clear();
		uv.Clear();
		triangles.Clear();
	}

	float Remap(float value, float from1, float to1, float from2, float to2) {
		return (value - from1) / (to1 - from1) * (to2 - from2) + from2;
	}
}
