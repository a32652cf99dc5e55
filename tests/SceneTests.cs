/*
 * Tests for sky colour, scene switching, camera placement and screen effects. Sky() builds a
 * SkyColors with a two-entry cycle, and Sequencer() and Shot() both call it, so their checks read
 * the same sky material, sun and Bloom fields. Tests run frames at chosen beats with At, or with
 * Player.Frame for components stepped by frame time. They then read back materials, lights,
 * transforms, field of view and Graphics.lastMaterial.
 */
using UnityEngine;
using System.Linq;
using Xunit;

public class SceneTests : SceneTest {
	Material sky = new Material(null);
	Light sun;
	Bloom[] blooms;

	/// <summary>
	/// Two times of day: entry v is v grey, with power v, bloom v, glow 2v and light angle 90v.
	/// </summary>
	SkyColors Sky() {
		var camera = Add<Camera>("Bloom camera");
		// Two Bloom components on one camera let the test tell bloomBias, which lands on the
		// first, from glowBias, which lands on the second.
		blooms = new[] { camera.gameObject.AddComponent<Bloom>(), camera.gameObject.AddComponent<Bloom>() };
		sun = Add<Light>("Sun");
		return Add<SkyColors>("Sky", "sky", sky, "sun", sun, "bounce", Add<Light>("Bounce"), "ambient", Add<Light>("Ambient"),
			"bloomGlowCamera", camera, "cycle", new[] { 0, 1 }.Select(v => new {
				horizon = new Color(v, v, v), sun = new Color(v, v, v), fogColor = new Color(v, v, v),
				power = v, bloomBias = v, glowBias = 2 * v, lightAngle = 90 * v }));
	}

	[Fact]
	public void SkyColorsBlendByTimeOfDayAndHoldTheEnds() {
		var colors = Sky();
		// Time 0.25 between entries 0 and 1 gives 0.25 grey, power and bloom 0.25, and glow 0.5.
		colors.SetTime(0.25f);
		At(0);
		Near(new Color(0.25f, 0.25f, 0.25f), sky.GetColor("_Color0"));
		Near(new Color(0.25f, 0.25f, 0.25f), RenderSettings.fogColor);
		Near(new Color(0.25f, 0.25f, 0.25f), sun.color);
		Assert.Equal(new[] { 0.25f, 0.25f, 0.5f }, new[] { sky.GetFloat("_Power"), blooms[0].bloomThreshhold, blooms[1].bloomThreshhold });
		// 22.5 degrees plus the sun's 90, as a half-angle quaternion about X.
		Near(Mathf.Sin(56.25f * Mathf.PI / 180), sun.transform.localRotation.x);

		// Times outside the cycle hold its end entries: -1 gives entry 0's zeros, and 3 gives
		// entry 1's 1, 1 and 2.
		colors.SetTime(-1);
		At(0);
		Assert.Equal(new[] { 0f, 0, 0 }, new[] { sky.GetFloat("_Power"), blooms[0].bloomThreshhold, blooms[1].bloomThreshhold });
		colors.SetTime(3);
		At(0);
		Assert.Equal(new[] { 1f, 1, 2 }, new[] { sky.GetFloat("_Power"), blooms[0].bloomThreshhold, blooms[1].bloomThreshhold });
		Near(new Color(1, 1, 1), sky.GetColor("_Color0"));
	}

	GameObject[] roots;
	GameObject shared, extra;
	Material[] terrain = { new Material(null), new Material(null) }, props = { new Material(null), new Material(null) };
	Transform clouds;

	/// <summary>
	/// Scene 0 from beat 0, fading in and out over 2 beats, without clouds at time of day 0; scene 1
	/// from beat 8, fading in over 4 beats, with clouds at time of day 1 and an extra object.
	/// </summary>
	void Sequencer() {
		roots = new[] { new GameObject("Scene 0"), new GameObject("Scene 1") };
		shared = new GameObject("Shared");
		extra = new GameObject("Extra");
		clouds = Point("Clouds", 0, 0, 0);
		// shared is listed in both scenes and extra in scene 1 only, so their active flags show
		// how additional objects follow the current scene.
		Set(Add<SceneSequencer>("Sequencer"), "timeOfDayTarget", Sky(), "clouds", clouds, "scenes", new object[] {
			new { root = roots[0], terrain = new[] { terrain[0] }, props = new[] { props[0] }, additionalObjects = new[] { shared },
				enableBeat = 0, fadeOutDuration = 2, fadeInDuration = 2, timeOfDay = 0, hasClouds = false },
			new { root = roots[1], terrain = new[] { terrain[1] }, props = new[] { props[1] }, additionalObjects = new[] { shared, extra },
				enableBeat = 8, fadeOutDuration = 2, fadeInDuration = 4, timeOfDay = 1, hasClouds = true },
		});
	}

	[Fact]
	public void SceneSequencerShowsTheCurrentSceneAndFadesItIn() {
		Sequencer();
		// Beat 10 is two beats into scene 1's four-beat fade-in. Cloud scale and sky grey both
		// read 0.5, half way from time of day 0 to 1.
		At(10);
		Assert.Equal(new[] { false, true, true, true }, new[] { roots[0].activeSelf, roots[1].activeSelf, shared.activeSelf, extra.activeSelf });
		// Half faded in: 0.5 less the transition pause gives 0.45; terrain runs 1.5 times as fast.
		Near(0.675f, terrain[1].GetFloat("_Fade"));
		Near(0, props[1].GetFloat("_Fade"));
		Near(Vector3.one * 0.5f, clouds.localScale);
		Assert.True(clouds.gameObject.activeSelf);
		Near(new Color(0.5f, 0.5f, 0.5f), sky.GetColor("_Color0"));
	}

	[Fact]
	public void SceneSequencerSwitchesAtEnableBeatsAndFadesOutBeforeThem() {
		Sequencer();
		// Beat 4 is past scene 0's fade-in and before its fade-out, so both materials are at full
		// fade, and the clouds stay hidden because scene 0 has none.
		At(4);
		Assert.Equal(new[] { 1f, 1 }, new[] { terrain[0].GetFloat("_Fade"), props[0].GetFloat("_Fade") });
		Assert.Equal(new[] { true, false, true, false }, new[] { roots[0].activeSelf, roots[1].activeSelf, shared.activeSelf, extra.activeSelf });
		Assert.False(clouds.gameObject.activeSelf);
		At(7.5f);
		Near(0.2625f, terrain[0].GetFloat("_Fade"));
		Near(0, props[0].GetFloat("_Fade"));
		// Just before beat 8 the terrain has faded to 0 while scene 0 is still active. The switch
		// itself comes at enableBeat 8.
		At(7.95f);
		Near(0, terrain[0].GetFloat("_Fade"));
		Assert.True(roots[0].activeSelf);
		At(8);
		Assert.Equal(new[] { false, true }, new[] { roots[0].activeSelf, roots[1].activeSelf });
		Near(0, terrain[1].GetFloat("_Fade"));
	}

	[Fact]
	public void CameraSequencerPutsTheCameraOnTheCurrentShot() {
		var sources = new Transform[2];
		for (int i = 0; i < 2; ++i) {
			var rig = Add<Animation>("Rig");
			rig.clip = new AnimationClip { name = "fly", length = 10 };
			// Each source sits two levels under its rig's Animation, at x equal to its index.
			sources[i] = Point("Source", i, 2, 3, Point("Arm", 0, 0, 0, rig.transform));
		}
		// The 90° turn about Y points the second source's forward along +X, which the camera
		// should copy.
		sources[1].rotation = Quaternion.Euler(0, 90, 0);
		var camera = new GameObject("Camera");
		Add<CameraSequencer>("Sequencer", "targetCamera", camera, "shots", new[] {
			new { source = sources[0].gameObject, endBeat = 4 },
			new { source = sources[1].gameObject, endBeat = 12 },
		});
		// The second shot runs from the first shot's endBeat 4 to 12, so beat 6 is a quarter of
		// it, and a quarter of the 10 s fly clip is 2.5 s.
		At(6);
		Near(2.5f, sources[1].parent.parent.animation["fly"].time);
		Near(sources[1].position, camera.transform.position);
		Near(Vector3.right, camera.transform.forward);
	}

	/// <summary>
	/// From beat 4 for 8 beats, moving from (0, 0, 0) to (10, 0, 0) and looking 50 ahead.
	/// </summary>
	CameraShot Shot(params object[] fields) {
		var camera = Add<Camera>("Camera");
		camera.gameObject.AddComponent<DepthOfFieldScatter>();
		// The camera sits under the object that carries Sky()'s SkyColors.
		camera.transform.parent = Sky().transform;
		var shot = Add<CameraShot>("Shot", "target", camera.transform, "startBeat", 4, "durationInBeats", 8,
			"src", Point("Src", 0, 0, 0), "dst", Point("Dst", 10, 0, 0), "lookAtSrc", Point("Look src", 0, 0, 50), "lookAtDst", Point("Look dst", 10, 0, 50));
		// The Prop child's active flag shows whether the shot is inside its window.
		Point("Prop", 0, 0, 0, shot.transform);
		return Set(shot, fields);
	}

	[Fact]
	public void CameraShotMovesAimsFocusesShakesAndSetsTimeOfDay() {
		var shot = Shot("timeOfDayOverride", new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 2)), "cameraShake", new Vector2(0, 3));
		// Beat 6 is 2 of the shot's 8 beats, 0.25 of the way. That puts the camera at (2.5, 0, 0)
		// and the look point at (2.5, 0, 50), straight down +Z.
		At(6);
		Assert.True(shot.transform.GetChild(0).gameObject.activeSelf);
		Near(new Vector3(2.5f, 0, 0), shot.target.position);
		Near(Vector3.forward, shot.target.forward);
		Assert.Equal(40, shot.target.camera.fieldOfView);
		var depthOfField = shot.target.GetComponent<DepthOfFieldScatter>();
		Near(new Vector3(0.05f, 0.37f, 5), new Vector3(depthOfField.focalDistance01, depthOfField.focalSize, depthOfField.aperture));
		// At most about 2 degrees about each axis, turning the shot itself.
		Assert.InRange(shot.transform.localRotation.w, 0.999f, 0.9999999f);
		// The override lands in LateUpdate, after the sky's Update, so the sky shows it next frame.
		At(6);
		// The override curve is 0.5 at a quarter of the shot, so the sky shows 0.5 grey.
		Near(new Color(0.5f, 0.5f, 0.5f), sky.GetColor("_Color0"));
	}

	[Fact]
	public void CameraShotEasesEachHalfOnItsOwnAndHidesOutsideItsWindow() {
		var shot = Shot("easeIn", true);
		At(6);
		// With easeIn, beat 6 is half of the first half and eases to 5 × (1 − cos(π/4)) ≈ 1.46
		// rather than 2.5.
		Near(5 * (1 - Mathf.Cos(Mathf.PI / 4)), shot.target.position.x);
		At(10);
		// The second half stays linear: beat 10 is 0.75 of the way, x 7.5.
		Near(7.5f, shot.target.position.x);
		At(13);
		// Beat 13 is past the shot's end at 12. The target keeps its beat-10 position and the prop
		// is hidden.
		Near(7.5f, shot.target.position.x);
		Assert.False(shot.transform.GetChild(0).gameObject.activeSelf);
	}

	/// <summary>
	/// From beat 0 for 4 beats, moving from (0, 0, 0) to (10, 0, 0).
	/// </summary>
	Camera Dolly(params object[] fields) {
		var camera = Add<Camera>("Camera");
		Set(Add<Dolly>("Dolly", "durationInBeats", 4, "A", Point("A", 0, 0, 0), "B", Point("B", 10, 0, 0), "target", camera.transform), fields);
		return camera;
	}

	[Fact]
	public void DollyMovesBlendsFovLooksAndDrawsItsPath() {
		Application.isEditor = true;
		var camera = Dolly("aFOV", 30, "bFOV", 70, "lookAt", Point("Look", 2.5f, 0, 10));
		// A quarter of 4 beats gives x 2.5 and field of view 30 + 0.25 × 40 = 40. The look point
		// (2.5, 0, 10) is straight ahead.
		At(1);
		Near(new Vector3(2.5f, 0, 0), camera.transform.position);
		Near(40, camera.fieldOfView);
		Near(Vector3.forward, camera.transform.forward);
		// The line from A to B, then 50 points along the path.
		Assert.Equal(52, Gizmos.drawn.Count);
		// The last drawn point is B.
		Near(new Vector3(10, 0, 0), Gizmos.drawn[51]);
	}

	[Fact]
	public void DollyEasesInOutOrBoth() {
		var both = Dolly("easeIn", true, "easeOut", true);
		var easeIn = Dolly("easeIn", true);
		// A dolly without a target moves nothing.
		Add<Dolly>("Idle dolly", "durationInBeats", 4, "A", Point("C", 0, 0, 0), "B", Point("D", 1, 0, 0));
		At(1);
		// Eased both ways, a quarter of the way becomes (1 − cos(π/4)) / 2 ≈ 0.146, x ≈ 1.46.
		float cos = (1 - Mathf.Cos(Mathf.PI / 4)) / 2;
		Near(10 * cos, both.transform.position.x);
		// easeIn alone lands half way between that and the linear 0.25: 0.198, x ≈ 1.98.
		Near(10 * (cos + (0.25f - cos) * 0.5f), easeIn.transform.position.x);
		var easeOut = Dolly("easeOut", true);
		At(3);
		// easeOut alone at beat 3 lands half way between the linear 0.75 and the eased 0.854:
		// 0.802, x ≈ 8.02.
		Near(10 * (0.75f + (1 - cos - 0.75f) * 0.5f), easeOut.transform.position.x);
	}

	[Fact]
	public void LookAtTurnsSmoothlyTowardItsTarget() {
		var looker = Add<LookAt>("Looker", "target", Point("Target", 10, 0, 0), "rigidity", 25);
		// One fixed step of 0.02 turns half way.
		Player.Frame(0.02f);
		// rigidity 25 times the 0.02 step is 0.5, so forward turns half way from +Z toward the
		// target's +X, that is 45°.
		Near(new Vector3(Mathf.Sin(Mathf.PI / 4), 0, Mathf.Cos(Mathf.PI / 4)), looker.transform.forward);
	}

	[Fact]
	public void SnapToFollowsItsTarget() {
		var snap = Add<SnapTo>("Snap", "target", Point("Target", 1, 2, 3));
		Player.Frame(0.02f);
		Near(new Vector3(1, 2, 3), snap.transform.position);
	}

	[Fact]
	public void PixelateBlitsThroughItsMaterialAndDestroysItWhenDisabled() {
		var shader = new Shader();
		var pixelate = Add<Pixelate>("Camera", "shader", shader, "blockScale", 4, "paletteRange", 0.5f);
		pixelate.gameObject.AddComponent<Camera>();
		Player.Frame(0);
		// Graphics.lastMaterial holds the material used by the frame's blit.
		var material = Graphics.lastMaterial;
		Assert.Same(shader, material.shader);
		Assert.Equal(new[] { 4f, 0.5f }, new[] { material.GetFloat("_BlockScale"), material.GetFloat("_PaletteRange") });
		pixelate.gameObject.SetActive(false);
		// Disabling the object destroys the material, and a destroyed Object converts to false.
		Assert.False(material);
	}

	[Fact]
	public void PostEffectBlitsThroughItsMaterialOrCopiesWithout() {
		var material = new Material(null);
		var effect = Add<PostEffect>("Camera", "mtl", material);
		effect.gameObject.AddComponent<Camera>();
		Player.Frame(0);
		Assert.Same(material, Graphics.lastMaterial);
		// With mtl null the frame blits without a material, so lastMaterial reads null.
		Player.Set(effect, "mtl", null);
		Player.Frame(0);
		Assert.Null(Graphics.lastMaterial);
	}
}
