using UnityEngine;

/// <summary>
/// Does what Unity would do for a small scene: builds it from the project's components, sets their
/// fields as scene loading does, and plays it at 30 frames a second until the music ends.
/// </summary>
class Program {
	static T Add<T>(string name, params object[] fields) where T : Component {
		var component = new GameObject(name).AddComponent<T>();
		for (int i = 0; i < fields.Length; i += 2) {
			Player.Set(component, (string)fields[i], fields[i + 1]);
		}
		return component;
	}

	static Material Material(string name) {
		return new Material(new Shader()) { name = name };
	}

	static void Main() {
		Application.isPlaying = true;

		// 16 beats of music; AutoExit quits when it stops.
		var music = Add<AudioSource>("Master");
		music.gameObject.AddComponent<Master>();
		music.gameObject.AddComponent<AutoExit>();
		music.clip = new AudioClip { name = "Track", length = 16 * 60 / AudioTime.BPM };
		music.Play();

		// Made before the sky, so the sky shows each frame's time of day in that frame.
		var sequencer = Add<SceneSequencer>("Scene sequencer");
		var camera = Add<Camera>("Camera");
		camera.gameObject.AddComponent<Bloom>();
		camera.gameObject.AddComponent<Bloom>();
		var sky = Material("Sky");
		var skyColors = Add<SkyColors>("Sky", "sky", sky, "sun", Add<Light>("Sun"), "bounce", Add<Light>("Bounce"),
			"ambient", Add<Light>("Ambient"), "bloomGlowCamera", camera, "cycle", new[] {
				new { horizon = new Color(0.9f, 0.5f, 0.2f), sky = new Color(0.3f, 0.2f, 0.4f), power = 2, sun = new Color(1, 0.6f, 0.3f), bloomBias = 0.5f, glowBias = 0.8f, lightAngle = 10 },
				new { horizon = new Color(0.6f, 0.8f, 1.0f), sky = new Color(0.2f, 0.4f, 0.9f), power = 1, sun = new Color(1, 1, 0.9f), bloomBias = 0.7f, glowBias = 0.9f, lightAngle = 60 },
			});

		var roots = new[] { new GameObject("Desert"), new GameObject("City") };
		var terrain = new[] { Material("Sand"), Material("Streets") };
		Player.Set(sequencer, "timeOfDayTarget", skyColors);
		Player.Set(sequencer, "clouds", new GameObject("Clouds").transform);
		Player.Set(sequencer, "scenes", new[] {
			new { root = roots[0], terrain = new[] { terrain[0] }, props = new[] { Material("Rocks") }, additionalObjects = new GameObject[0], enableBeat = 0, fadeOutDuration = 2, fadeInDuration = 2, timeOfDay = 0, hasClouds = false },
			new { root = roots[1], terrain = new[] { terrain[1] }, props = new[] { Material("Houses") }, additionalObjects = new GameObject[0], enableBeat = 8, fadeOutDuration = 2, fadeInDuration = 4, timeOfDay = 1, hasClouds = true },
		});

		// A loop of six points, and a flock of three following it.
		var curve = Add<TransformCurve>("Curve");
		foreach (var point in new[] { new Vector3(0, 2, 0), new Vector3(10, 2, 0), new Vector3(10, 2, 10), new Vector3(0, 2, 10), new Vector3(-10, 2, 10), new Vector3(-10, 2, 0) }) {
			var child = new GameObject("Point").transform;
			child.position = point;
			child.parent = curve.transform;
		}
		var flock = Add<CurveFlock>("Flock", "curve", curve, "spread", 0.5f);
		for (int i = 0; i < 3; ++i) {
			new GameObject("Bird").transform.parent = flock.transform;
		}

		var room = Add<Room>("Room", "seed", 42, "beamThickness", 0.05f);

		int printed = -1;
		bool playing = true;
		while (playing) {
			int beat = Mathf.FloorToInt(AudioTime.beat);
			playing = Player.Frame(1 / 30.0f);
			if (playing && beat > printed) {
				printed = beat;
				int current = roots[1].activeSelf ? 1 : 0;
				System.Console.WriteLine("beat {0,2}  scene {1,-6}  terrain _Fade {2:F2}  sky _Color0 {3}  bird {4}  room {5} vertices",
					beat, roots[current].name, terrain[current].GetFloat("_Fade"), sky.GetColor("_Color0"),
					flock.transform.GetChild(0).position, room.GetComponent<MeshFilter>().sharedMesh.vertices.Length);
			}
		}
	}
}
