using UnityEngine;
using Xunit;

// The scene is static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts a fresh scene in play mode, with a Master whose AudioSource holds the music.
/// </summary>
public abstract class SceneTest
{
	protected readonly AudioSource music;

	protected SceneTest()
	{
		Player.Clear();
		Application.isPlaying = true;
		Application.isEditor = false;
		Random.seed = 1;
		music = Add<AudioSource>("Master");
		music.gameObject.AddComponent<Master>();
		music.clip = new AudioClip { length = 1000 };
	}

	protected static T Add<T>(string name, params object[] fields) where T : Component
	{
		return Set(new GameObject(name).AddComponent<T>(), fields);
	}

	/// <summary>
	/// Fields come as name, value pairs.
	/// </summary>
	protected static T Set<T>(T target, params object[] fields) where T : Object
	{
		for (int i = 0; i < fields.Length; i += 2) {
			Player.Set(target, (string)fields[i], fields[i + 1]);
		}
		return target;
	}

	protected static Transform Point(string name, float x, float y, float z, Transform parent = null)
	{
		var point = new GameObject(name).transform;
		point.parent = parent;
		point.position = new Vector3(x, y, z);
		return point;
	}

	/// <summary>
	/// Runs one frame with the music at this beat.
	/// </summary>
	protected void At(float beat)
	{
		music.time = beat * 60 / 110;
		Player.Frame(0);
	}

	protected static void Near(float expected, float actual)
	{
		Assert.InRange(actual, expected - 1e-3f, expected + 1e-3f);
	}

	protected static void Near(Vector3 expected, Vector3 actual)
	{
		Near(expected.x, actual.x);
		Near(expected.y, actual.y);
		Near(expected.z, actual.z);
	}

	protected static void Near(Color expected, Color actual)
	{
		Near(expected.r, actual.r);
		Near(expected.g, actual.g);
		Near(expected.b, actual.b);
		Near(expected.a, actual.a);
	}
}
