using UnityEngine;
using Xunit;

public class CurveTests : SceneTest {
	/// <summary>
	/// Six points along X from 0 to 10 at the given height, resampled 1 apart: samples 0 to 9, since
	/// resampling stops near the last point.
	/// </summary>
	TransformCurve Line(float y) {
		var curve = new GameObject("Curve").AddComponent<TransformCurve>();
		for (int i = 0; i < 6; ++i) {
			Point("Point", 2 * i, y, 0, curve.transform);
		}
		return Set(curve, "sampleDistance", 1);
	}

	[Fact]
	public void TransformCurveSamplesEvenlyAndDrawsItself() {
		Application.isEditor = true;
		var curve = Line(0);
		Player.Frame(0);
		Assert.Equal(10, curve.SampleCount());
		Vector3 p, d, n;
		curve.SampleAt(2.5f, out p, out d, out n);
		Near(new Vector3(2.5f, 0, 0), p);
		Near(Vector3.right, d);
		Near(Vector3.forward, n);
		// Two segments of ten lines each.
		Assert.Equal(40, Gizmos.drawn.Count);
		Near(new Vector3(10, 0, 0), Gizmos.drawn[39]);
	}

	[Fact]
	public void TransformCurveSpacesSamplesEvenlyOnBendsAndWrapsBothEnds() {
		var curve = new GameObject("Curve").AddComponent<TransformCurve>();
		foreach (var x in new[] { 0, 4, 8, 8, 8, 4 }) {
			Point("Point", x, 0, x == 8 ? 3 * curve.transform.childCount - 6 : 0, curve.transform);
		}
		Set(curve, "sampleDistance", 0.5f);
		int count = curve.SampleCount();
		Vector3 p, d, n, previous, wrapped;
		curve.SampleAt(0, out previous, out d, out n);
		for (int i = 1; i < count; ++i) {
			curve.SampleAt(i, out p, out d, out n);
			Near(0.25f, Vector3.Dot(p - previous, p - previous));
			previous = p;
		}
		curve.SampleAt(0.5f, out p, out d, out n);
		curve.SampleAt(count + 0.5f, out wrapped, out d, out n);
		Near(p, wrapped);
		curve.SampleAt(count - 0.5f, out p, out d, out n);
		curve.SampleAt(-0.5f, out wrapped, out d, out n);
		Near(p, wrapped);
	}

	[Fact]
	public void CurveFlockFollowsTheCurveByBeatWithWobbleAndPauses() {
		var flock = Add<CurveFlock>("Flock", "curve", Line(0), "samplesPerBeat", 10, "pauseBetweenLoops", 5, "horizontalSpread", 1, "horizontalWobbles", 10);
		var bird = Point("Bird", 0, 0, 0, flock.transform);
		// One loop over samples 0 to 9 a beat: sample 2.25 at beat 0.25, where the side wobble of
		// child 0 is 0.7·sin(2.5) + 0.3·sin(5) along the side vector.
		At(0.25f);
		Near(new Vector3(2.25f, 0, 0.7f * Mathf.Sin(2.5f) + 0.3f * Mathf.Sin(5)), bird.position);
		// A quarter turn from along the curve.
		Near(Vector3.forward, bird.forward);
		// Loops every 10 + 5 samples, hidden past sample 10.
		At(1.2f);
		Assert.False(bird.gameObject.activeSelf);
		At(1.7f);
		Assert.True(bird.gameObject.activeSelf);
		Near(0.3f, bird.position.x);
	}

	[Fact]
	public void CharactersWalkTheCurveEvenlySpacedOnTheGround() {
		var ground = Add<BoxCollider>("Ground");
		ground.transform.localScale = new Vector3(100, 2, 100);
		var walkers = Add<CharactersCurve>("Walkers", "curve", Line(5), "characterSpacingSamples", 2, "durationInBeats", 9);
		for (int i = 0; i < 3; ++i) {
			Point("Character", 0, 0, 0, walkers.transform);
		}
		At(2);
		for (int i = 0; i < 3; ++i) {
			Near(new Vector3(2 + 2 * i, 1, 0), walkers.transform.GetChild(i).position);
			Near(Vector3.right, walkers.transform.GetChild(i).forward);
		}
		At(10);
		Assert.False(walkers.transform.GetChild(0).gameObject.activeSelf);
	}
}
