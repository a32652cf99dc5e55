/*
 * Tests for components driven by the music beat: each test builds objects with SceneTest's Add,
 * Set, Point and Clip helpers, then runs frames at chosen beats with At, or with Player.Frame
 * where no beat change is needed. It then checks transforms, active flags, particle settings,
 * material floats and animation times. Expected clip times are beat counts times SecondsPerBeat,
 * because At turns beats into music time at the same rate.
 */
using UnityEngine;
using Xunit;

public class AnimationTests : SceneTest {
	/// <summary>
	/// 60 / 110 ≈ 0.545 s, so a clip time of two beats reads about 1.09 s.
	/// </summary>
	const float SecondsPerBeat = 60 / 110.0f;

	/// <summary>
	/// The clip takes the same name as its object, so a test reads its state back as
	/// animation[name].
	/// </summary>
	static Animation Clip(string name, float length, WrapMode wrapMode = WrapMode.Default) {
		var animation = Add<Animation>(name);
		animation.clip = new AnimationClip { name = name, length = length, wrapMode = wrapMode };
		return animation;
	}

	[Fact]
	public void ExplosionGrowsTheLaserThenDrivesParticlesFadesAndTrails() {
		var particles = Add<ParticleSystem>("Particles");
		var laser = Point("Laser", 0, 0, 0);
		var trail = Point("Trail", 0, 0, 0);
		Material material = new Material(null), laserMaterial = new Material(null);
		Add<AnimateExplosion>("Explosion", "particleSystem", particles, "startBeat", 2, "laserFadeInDuration", 2, "explosionDuration", 4,
			"material", material, "laserMaterial", laserMaterial, "laser", laser, "trailParticles", new[] { trail });
		// Beat 3 is one beat into the two-beat laser fade-in from startBeat 2, and the particles
		// are still at scale 0.
		At(3);
		Near(new Vector3(0.4f, 4, 0.4f), laser.localScale);
		Near(new Vector3(0, -12, 0), laser.localPosition);
		Near(0, particles.transform.localScale.x);
		// Three of the explosion's four beats past the fade-in.
		At(7);
		Near(new Vector3(0.4f, 8, 0.4f), laser.localScale);
		// 0.421875 is 0.75 cubed, times 10 here.
		Near(Vector3.one * 0.421875f * 10, particles.transform.localScale);
		Near(Mathf.Pow(Mathf.Sin(Mathf.Pow(0.75f, 1 / 8.0f) * Mathf.PI), 0.25f), particles.startColor.a);
		Near(0, material.GetFloat("_Fade"));
		Near(Vector3.one * 51, trail.localScale);
		Near(0, laserMaterial.GetFloat("_Fade"));
	}

	[Fact]
	public void LaserShowsTheSequenceStepByStepIgnitesAndHidesAfterFadeOut() {
		var sequence = new[] { new GameObject("Step 0"), new GameObject("Step 1"), new GameObject("Step 2") };
		var laser = Point("Laser", 0, 0, 0);
		Add<AnimateLaser>("Laser sequence", "startFadingOutBeat", 20, "sequenceStepBeats", 1, "sequence", sequence, "laser", laser);
		// With one beat per step, beat 1.5 is half way through step 1: the first two steps show,
		// while the third step and the laser don't yet.
		At(1.5f);
		Assert.Equal(new[] { true, true, false, false }, new[] { sequence[0].activeSelf, sequence[1].activeSelf, sequence[2].activeSelf, laser.gameObject.activeSelf });
		// By beat 5 the last step and the laser show, with the laser's height and scale on Y both
		// at 0.5.
		At(5);
		Assert.True(sequence[2].activeSelf && laser.gameObject.activeSelf);
		Near(new Vector3(0, 0.5f, 0), laser.localPosition);
		Near(new Vector3(0.1f, 0.5f, 0.1f), laser.localScale);
		// Past startFadingOutBeat 20 every step and the laser are hidden.
		At(21);
		Assert.Equal(new[] { false, false, false, false }, new[] { sequence[0].activeSelf, sequence[1].activeSelf, sequence[2].activeSelf, laser.gameObject.activeSelf });
	}

	[Fact]
	public void ArmScrubsUpAndBackAndTimesItsParticles() {
		var arm = Clip("arm", 10);
		var fx = Add<ParticleSystem>("Sparks");
		// One second of particle life after emission stops decides when the effect is hidden.
		fx.duration = 1;
		// It starts hidden, so its activation at beat 4 has to come from the timed particle entry.
		fx.gameObject.SetActive(false);
		Add<ArmAnimator>("Arm animator", "animation", arm, "startBeat", 2, "startClosingBeat", 12,
			"timedParticles", new[] { new { fx = fx.gameObject, onBeat = 1, offBeat = 3, emissionRate = 20 } });
		// Beat 4 is two beats past startBeat 2, and emission is on there, so onBeat 1 and offBeat
		// 3 count from startBeat.
		At(4);
		Near(2 * SecondsPerBeat, arm["arm"].time);
		Assert.True(fx.gameObject.activeSelf);
		Near(20, fx.emissionRate);
		// Beat 10 expects the same clip time as beat 4.
		At(10);
		Near(2 * SecondsPerBeat, arm["arm"].time);
		// Past offBeat emission stops; the effect goes once its particles have had time to fade.
		At(6);
		Near(0, fx.emissionRate);
		Assert.True(fx.gameObject.activeSelf);
		// offBeat falls at beat 5 and the 1 s duration is about 1.83 beats, so the effect goes at
		// about 6.83: still active at 6, hidden at 7.
		At(7);
		Assert.False(fx.gameObject.activeSelf);
	}

	[Fact]
	public void PlayAnimationScrubsItsClipByBeat() {
		var animation = Clip("walk", 10, WrapMode.Once);
		Set(animation.gameObject.AddComponent<PlayAnimation>(), "durationInBeats", 4, "normalizedStartTime", 0.2f, "normalizedEndTime", 0.6f);
		// Beat 2 of 4 is half way, so the clip sits at 0.2 + 0.5 × 0.4 = 0.4 of 10 s, which is 4
		// s. No start beat is set.
		At(2);
		Near(4, animation["walk"].time);
	}

	[Fact]
	public void PlayAnimationFoldsEachWrapMode() {
		// Beat 5 of 4 is 1.25 of the way, mapped onto normalized times 0.2 to 0.6 of a 10 s clip.
		var modes = new[] { WrapMode.Once, WrapMode.Loop, WrapMode.PingPong, WrapMode.ClampForever, WrapMode.Default };
		// Once and ClampForever stop at 0.6, 6 s. Loop wraps 1.25 to 0.25, giving 0.3, 3 s.
		// PingPong reflects it to 0.75, giving 0.5, 5 s. Default runs on unclamped to 0.7, 7 s.
		var expected = new[] { 6, 3, 5, 6, 7f };
		var animations = new Animation[modes.Length];
		for (int i = 0; i < modes.Length; ++i) {
			animations[i] = Clip("clip", 10, modes[i]);
			Set(animations[i].gameObject.AddComponent<PlayAnimation>(), "durationInBeats", 4, "normalizedStartTime", 0.2f, "normalizedEndTime", 0.6f);
		}
		At(5);
		for (int i = 0; i < modes.Length; ++i) {
			Near(expected[i], animations[i]["clip"].time);
		}
		// Before the start, Loop counts back from the end, and PingPong keeps its triangle.
		At(-1);
		// Beat -1 is -0.25 of the way, and Loop takes it as 0.75, giving 0.2 + 0.3 = 0.5 of the
		// clip, 5 s.
		Near(5, animations[1]["clip"].time);
		At(-6);
		// Beat -6 is -1.5 of the way, and the triangle with period 2 gives 0.5, so 0.2 + 0.2 = 0.4
		// of the clip, 4 s.
		Near(4, animations[2]["clip"].time);
	}

	[Fact]
	public void SandwormScrubsAndHidesTheAnimationThenShowsAndTurnsTheWorm() {
		var animation = Clip("emerge", 10);
		var worm = new GameObject("Sandworm");
		Add<SandwormSequence>("Sandworm sequence", "animation", animation, "startBeat", 2, "sandWormBeatOffset", 4, "sandWormSpeed", 2, "sandworm", worm);
		// At beat 4, before startBeat plus sandWormBeatOffset (beat 6), the clip is two beats in
		// and shown while the worm stays hidden.
		At(4);
		Assert.True(animation.gameObject.activeSelf);
		Near(2 * SecondsPerBeat, animation["emerge"].time);
		Assert.False(worm.activeSelf);
		At(8);
		Assert.False(animation.gameObject.activeSelf);
		Assert.True(worm.activeSelf);
		// Beat 8 is two beats past beat 6, and the rotation's y, z and w are compared with 0, cos
		// and sin of those two beats in seconds.
		float angle = 2 * SecondsPerBeat;
		Near(new Vector3(0, Mathf.Cos(angle), Mathf.Sin(angle)), new Vector3(worm.transform.localRotation.y, worm.transform.localRotation.z, worm.transform.localRotation.w));
	}

	[Fact]
	public void SandwormParticlesSpawnWhereTheWormLeavesASurface() {
		var prefab = new GameObject("Dust");
		prefab.AddComponent<ParticleSystem>();
		var world = Point("World", 0, 0, 0);
		var worm = Add<SandWormParticleSpawner>("Worm head", "particlePrefab", prefab);
		worm.transform.parent = Point("Worm", 0, 0, 0, world);
		var surface = Add<BoxCollider>("Dune");
		// The box spans z 1.0 to 1.4.
		surface.transform.position = new Vector3(0, 0, 1.2f);
		surface.size = new Vector3(1, 1, 0.4f);
		// The first frame adds nothing under World beyond the Worm.
		Player.Frame(0);
		Assert.Equal(1, world.childCount);
		worm.transform.position = new Vector3(0, 0, -10);
		Player.Frame(0);
		Player.Frame(0);
		Assert.Equal(2, world.childCount);
		// The dust is World's second child, under the head's grandparent, and sits on the box's
		// far face at z 1.4.
		var dust = world.GetChild(1);
		Assert.Equal("Dust(Clone)", dust.gameObject.name);
		Near(new Vector3(0, 0, 1.4f), dust.position);
		Assert.NotNull(dust.particleSystem);
	}
}
