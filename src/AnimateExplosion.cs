/*
 * Plays a laser-then-explosion effect from AudioTime.beat. The laser grows over
 * laserFadeInDuration beats. The explosion then drives the particle color and size, the material
 * fade and the trail scale over explosionDuration beats.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AnimateExplosion : MonoBehaviour {
	[SerializeField]
	ParticleSystem particleSystem;
	
	[SerializeField]
	float startBeat;
	
	[SerializeField]
	float laserFadeInDuration;
	
	[SerializeField]
	float explosionDuration;
	
	[SerializeField]
	Material material;
	
	[SerializeField]
	Material laserMaterial;

	[SerializeField]
	Transform laser;
	
	[SerializeField]
	Transform[] trailParticles;
	
	void Update () {
		var laserFade = (AudioTime.beat - startBeat) / laserFadeInDuration;
		// Runs over explosionDuration beats from the end of the fade-in, e.g. fade-in 2,
		// explosionDuration 4, 6 beats past startBeat: laserFade is 3 and explosion is 1.
		var explosion = (AudioTime.beat - startBeat - laserFadeInDuration) / explosionDuration;
		// Scale and position both use 8 × the clamped fade, so the height goes 0..8 while the
		// position moves from -16 to -8.
		laser.localScale = new Vector3(0.4f, 8 * Mathf.Clamp01(laserFade), 0.4f);
		laser.localPosition = new Vector3(0, 8 * Mathf.Clamp01(laserFade) - 16, 0);

		var clamped = Mathf.Clamp01(explosion);
		// The eighth root pushes clamped toward 1 early and the sine makes a hump. The fourth root
		// flattens it, so clamped 0 and 1 both give about 0.
		var sine = Mathf.Pow(Mathf.Max(0.0f, Mathf.Sin(Mathf.Pow(clamped, 1.0f / 8.0f) * Mathf.PI)), 1.0f / 4);
		particleSystem.startColor = new Color(sine, sine, sine, sine);
		particleSystem.transform.localScale = Vector3.one * (Mathf.Pow(Mathf.Max(0.0f, explosion), 3.0f) * 10.0f);
		material.SetFloat("_Fade", Mathf.Clamp01(1.0f - explosion * 1.5f));
		
		foreach (var trailParticle in trailParticles) {
			// Trails stay at scale 1 until explosion passes 0.5, then grow by 100 per unit, e.g.
			// explosion 1 gives 101.
			trailParticle.localScale = Vector3.one * (1.0f + Mathf.Max(0.0f, explosion * 2 - 1.0f) * 100.0f);
		}

		// The laser material fades over one beat, starting a quarter of explosionDuration into the
		// explosion.
		var laserClamped = Mathf.Clamp01(1.0f - (AudioTime.beat - startBeat - laserFadeInDuration - explosionDuration * 0.25f));
		laserMaterial.SetFloat("_Fade", laserClamped);
	}
}
