using System.Linq;
using UnityEngine;
using Xunit;

public class MeshTests : SceneTest {
	static Mesh MeshOf(Component component) {
		return component.GetComponent<MeshFilter>().sharedMesh;
	}

	[Fact]
	public void RoomBuildsBeamsWallsFloorAndCeilingAndWindows() {
		var room = Add<Room>("Room", "seed", 3, "height", 3, "beamThickness", 0.1f);
		At(0);
		var mesh = MeshOf(room);
		Assert.Equal(4, mesh.subMeshCount);
		// One quad for each of the four walls.
		Assert.Equal(24, mesh.GetIndices(1).Length);
		// The floor at y 0 and the ceiling at the height, over the room's last eight vertices.
		Assert.Equal(Enumerable.Range(mesh.vertices.Length - 8, 8), mesh.GetIndices(2).Distinct().OrderBy(i => i));
		Assert.Equal(new float[] { 0, 0, 0, 0, 3, 3, 3, 3 }, mesh.vertices.Skip(mesh.vertices.Length - 8).Select(v => v.y));
		Assert.NotEmpty(mesh.GetIndices(0));
		Assert.All(new[] { 0, 3 }, i => Assert.Equal(0, mesh.GetIndices(i).Length % 6));
	}

	[Fact]
	public void RoofBuildsEachRoofTypeWithWidthAndDepthOverrides() {
		// Width 4 and depth 6: the first slope's eave corner, then its ridge point, for each type
		// from LeftHorizontal to Cross.
		var expected = new[] {
			new Vector3(2, 0, 0), new Vector3(-2, 2, 0),
			new Vector3(2, 0, 0), new Vector3(0, 2, 0),
			new Vector3(2, 0, 0), new Vector3(2, 2, 0),
			new Vector3(-2, 0, 0), new Vector3(-2, 2, 0),
			new Vector3(-2, 0, 0), new Vector3(-2, 2, 3),
			new Vector3(-2, 0, 0), new Vector3(-2, 2, 6),
			new Vector3(2, 0, 0), new Vector3(0, 2, 0),
		};
		for (int type = 0; type < 7; ++type) {
			var roof = Add<Roof>("Roof", "seed", 3, "roofType", type, "widthOverride", 4, "depthOverride", 6);
			At(0);
			var mesh = MeshOf(roof);
			var slopes = mesh.GetIndices(2);
			// Two slopes and two gable triangles, twice over for Cross.
			Assert.Equal(type == 6 ? 24 : 12, slopes.Length);
			Assert.Equal(slopes.Length / 2, mesh.GetIndices(1).Length);
			Near(expected[2 * type], mesh.vertices[slopes[0]]);
			Near(expected[2 * type + 1], mesh.vertices[slopes[1]]);
			Object.DestroyImmediate(roof.gameObject);
		}
	}

	[Fact]
	public void RoomsAndRoofsAreTheSameForTheSameSeed() {
		var rooms = new[] { Add<Room>("Room", "seed", 5), Add<Room>("Room", "seed", 5), Add<Room>("Room", "seed", 6) };
		var roofs = new[] { Add<Roof>("Roof", "seed", 5), Add<Roof>("Roof", "seed", 5) };
		// In edit mode, where the mesh is rebuilt from the seed each Update.
		Application.isPlaying = false;
		At(0);
		var first = MeshOf(rooms[0]).vertices;
		Assert.Equal(first, MeshOf(rooms[1]).vertices);
		Assert.NotEqual(first, MeshOf(rooms[2]).vertices);
		Assert.Equal(MeshOf(roofs[0]).vertices, MeshOf(roofs[1]).vertices);
		At(0);
		Assert.Equal(first, MeshOf(rooms[0]).vertices);
	}

	[Fact]
	public void NorthernLightsBuildABumpStripWithColours() {
		var lights = Add<MeshGenerator>("Northern lights");
		At(0);
		var mesh = MeshOf(lights);
		Assert.Equal(30, mesh.vertices.Length);
		Assert.Equal(new[] { 2, 1, 0 }, mesh.triangles.Take(3));
		// The first bump is flat; bump 5 of 10 peaks at full height above the wobbles' offset.
		Near(0, mesh.vertices[2].y);
		Near(new Vector3(0.55f, 0.5f + 1 + Mathf.Sin(1) + 0.5f * Mathf.Cos(5 / 9.0f), 0), mesh.vertices[17]);
		Near(new Color(0.5f, 1, 0.5f), mesh.colors[17]);
	}

	[Fact]
	public void NorthernLightsRebuildEachFrameOnlyInEditMode() {
		var lights = Add<MeshGenerator>("Northern lights");
		At(0);
		lights.nrOfBumps = 4;
		At(0);
		Assert.Equal(30, MeshOf(lights).vertices.Length);
		Application.isPlaying = false;
		At(0);
		Assert.Equal(12, MeshOf(lights).vertices.Length);
	}
}
