/*
 * Tests for the beat clock and for components timed by beat or by frame time: AudioTime.beat,
 * AutoExit, ManualActivator and Overlay windows, rotators, Wobble, and material and particle
 * animators. Each test builds objects with SceneTest's helpers, then steps with At, which sets the
 * music to a beat, or with Player.Frame, which passes a frame time. AutoExit's test reads
 * Player.Frame's result as whether the run goes on.
 */
using UnityEngine;
using Xunit;

public class TimingTests : SceneTest {
	[Fact]
	public void BeatClockReadsTheMusicAndFindsMasterBeforeAwake() {
		// As after a script reload in the editor: Awake has not run again.
		Master._instance = null;
		// 3 s at 110 beats per minute is 3 × 110 / 60 = 5.5 beats.
		music.time = 3;
		Near(5.5f, AudioTime.beat);

		Object.DestroyImmediate(music);
		Player.Frame(1.2f);
		// Without the music the beat follows the 1.2 s of frame time: 1.2 × 110 / 60 = 2.2.
		Near(2.2f, AudioTime.beat);
	}

	[Fact]
	public void AutoExitQuitsAtTheMusicsEndAndOnEscape() {
		music.gameObject.AddComponent<AutoExit>();
		music.clip.length = 1;
		music.Play();
		Assert.True(Player.Frame(0.5f));
		Assert.True(Player.Frame(0.5f));
		// Half-second frames reach 0.5, 1.0 and 1.5 s. Only the third passes the 1 s clip, and
		// Frame returns false.
		Assert.False(Player.Frame(0.5f));

		Player.Clear();
		// This fresh scene's Master object has no Master component and plays the same clip.
		var playing = Add<AudioSource>("Master");
		playing.clip = music.clip;
		playing.gameObject.AddComponent<AutoExit>();
		playing.Play();
		Assert.True(Player.Frame(0.5f));
		Input.SetKey(KeyCode.Escape, true);
		// Escape ends the run while the music is still playing.
		Assert.False(Player.Frame(0.5f));
	}

	[Fact]
	public void ManualActivatorShowsObjectsInTheirWindowsActivationWinning() {
		var a = new GameObject("a");
		var b = new GameObject("b");
		var c = new GameObject("c");
		Add<ManualActivator>("Activator", "activators", new[] {
			new { objects = new[] { a, b }, startBeat = 0, endBeat = 4 },
			new { objects = new[] { b, c }, startBeat = 4, endBeat = 6 },
		});
		At(1);
		Assert.Equal(new[] { true, true, false }, new[] { a.activeSelf, b.activeSelf, c.activeSelf });
		// At beat 4 a's window has ended and c's has begun. b, listed in both, stays shown.
		At(4);
		Assert.Equal(new[] { false, true, true }, new[] { a.activeSelf, b.activeSelf, c.activeSelf });
		// endBeat 6 ends the second window, hiding all three.
		At(6);
		Assert.Equal(new[] { false, false, false }, new[] { a.activeSelf, b.activeSelf, c.activeSelf });
	}

	[Fact]
	public void OverlaySlidesTheCaptionAndHidesItOnBothSides() {
		var caption = Point("Caption", 0, 5, 0);
		Add<Overlay>("Overlay", "caption", new { inBeat = 2, inDuration = 2, outBeat = 10, outDuration = 4, caption, offScreen = -100, target = 0 });
		// Beat 3 is half of the two-beat slide from -100 to 0: 0.5^0.4 ≈ 0.758, x ≈ −24.2.
		At(3);
		Assert.True(caption.gameObject.activeSelf);
		Near(new Vector3(100 * Mathf.Pow(0.5f, 0.4f) - 100, 5, 0), caption.localPosition);
		// The slide out spans the 4 beats before outBeat 10, so beat 9 leaves a quarter: 0.25^0.4
		// ≈ 0.574, x ≈ −42.6.
		At(9);
		Near(100 * Mathf.Pow(0.25f, 0.4f) - 100, caption.localPosition.x);
		// The caption is hidden before inBeat 2 and after outBeat 10, and shown between them, as
		// at beat 6.
		At(1);
		Assert.False(caption.gameObject.activeSelf);
		At(6);
		Assert.True(caption.gameObject.activeSelf);
		At(11);
		Assert.False(caption.gameObject.activeSelf);
	}

	[Fact]
	public void ExclamationPopsInOverItsWindow() {
		var scaler = Add<ExclamationScaler>("Exclamation", "startBeat", 2, "durationInBeats", 2, "size", 0.1f);
		At(3);
		Near(Vector3.one * 0.1f * Mathf.Sin(0.35f * Mathf.PI) * 1.236068f, scaler.transform.localScale);
	}

	[Fact]
	public void BeatRotatorTurnsWithTheBeat() {
		var rotator = Add<BeatRotator>("Rotator", "offsetBeats", 1, "revolutionsPerBeat", 0.25f, "axis", Vector3.up);
		// (2 − 1) beats × 0.25 revolutions is a quarter turn about Y, taking forward to +X.
		At(2);
		Near(Vector3.right, rotator.transform.forward);
	}

	[Fact]
	public void RotateTurnsSteadilyWithTime() {
		var rotate = Add<Rotate>("Rotate", "speed", Mathf.PI / 4, "axis", Vector3.up);
		Player.Frame(0.5f);
		Player.Frame(0.5f);
		Near(Vector3.right, rotate.transform.forward);
	}

	[Fact]
	public void SineComposesItsRotations() {
		var sine = Add<Sine>("Sine", "sineActions", new object[] {
			new { range = Mathf.PI / 2, axis = new Vector3(0, 3, 0), speed = 0.5f },
			new { neutral = Mathf.PI / 2, axis = Vector3.right },
		});
		At(1);
		Near(Vector3.right, sine.transform.localRotation * Vector3.up);
	}

	[Fact]
	public void WobbleDriftsTowardARandomPointAroundItsStart() {
		Application.isEditor = true;
		var wobble = Add<Wobble>("Wobble", "radius", 2, "speed", 0.5f);
		// The position is set after Add, yet the gizmo draws (1, 1, 1), so the start point is read
		// during the frames.
		wobble.transform.position = new Vector3(1, 1, 1);
		Player.Frame(0.1f);
		Player.Frame(0.1f);
		// The second frame closes speed·deltaTime of the gap to a target 2 away.
		Vector3 drift = wobble.transform.position - new Vector3(1, 1, 1);
		Near(0.1f, Mathf.Pow(Vector3.Dot(drift, drift), 0.5f));
		Assert.Equal(new[] { new Vector3(1, 1, 1) }, Gizmos.drawn);
	}

	[Fact]
	public void AnimateMaterialSetsFadeLinearlyByBeat() {
		var material = new Material(null);
		Add<AnimateMaterial>("Fade", "startBeat", 2, "durationInBeats", 4, "target", material, "start", 0.2f, "end", 1);
		// One of four beats gives 0.2 + 0.25 × (1 − 0.2) = 0.4.
		At(3);
		Near(0.4f, material.GetFloat("_Fade"));
	}

	[Fact]
	public void AnimateElectricPulsesBetweenItsColours() {
		var materials = new[] { new Material(null), new Material(null) };
		Add<AnimateElectric>("Electric", "startBeat", 4, "durationInBeats", 4, "color1", new Color(0, 0, 0), "color2", new Color(1, 1, 1), "targets", materials);
		// One of four beats gives sin(π/4) ≈ 0.707 grey between black color1 and white color2. The
		// second target is checked, so the colour reaches beyond the first.
		At(5);
		float grey = Mathf.Sin(Mathf.PI / 4);
		Near(new Color(grey, grey, grey), materials[1].GetColor("_Color"));
	}

	[Fact]
	public void AnimateVignetteInterpolatesKeysAndHoldsTheEnds() {
		var material = new Material(null);
		Add<AnimateVignette>("Vignette", "target", material, "keys", new[] {
			new { scale = 1, power1 = 2, power2 = 3, beat = 8 },
			new { scale = 3, power1 = 4, power2 = 7, beat = 12 },
		});
		// Beat 9 is a quarter from key beat 8 to 12: scale 1.5, power1 2.5, power2 4.
		At(9);
		Assert.Equal(new[] { 1.5f, 2.5f, 4 }, new[] { material.GetFloat("_Scale"), material.GetFloat("_Power1"), material.GetFloat("_Power2") });
		// Before the first key and past the last, the end keys' values hold.
		At(2);
		Assert.Equal(new[] { 1f, 2, 3 }, new[] { material.GetFloat("_Scale"), material.GetFloat("_Power1"), material.GetFloat("_Power2") });
		At(20);
		Assert.Equal(new[] { 3f, 4, 7 }, new[] { material.GetFloat("_Scale"), material.GetFloat("_Power1"), material.GetFloat("_Power2") });
	}

	[Fact]
	public void DamParticlesGrowTheEmitterAndRampEmission() {
		var dam = Add<DamParticleTiming>("Dam", "startBeat", 2, "startClosingBeat", 6, "startSize", 1, "endSize", 5, "emissionRate", 40);
		var particles = dam.gameObject.AddComponent<ParticleSystem>();
		// Beat 3 is one of four beats from startBeat 2 to startClosingBeat 6: x scale 1 + 0.25 × 4
		// = 2, and emission 0.25 × 40 = 10.
		At(3);
		Near(new Vector3(-0.5f, 0, 0), dam.transform.localPosition);
		Near(new Vector3(2, 5, 5), dam.transform.localScale);
		Near(10, particles.emissionRate);
		// Past startClosingBeat emission holds the full 40, and before startBeat it is 0.
		At(8);
		Near(40, particles.emissionRate);
		At(1);
		Near(0, particles.emissionRate);
	}
}
