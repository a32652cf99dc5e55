/*
 * Runs a sequence of scenes timed by the music's beat. Each frame every scene requests that its
 * root and extra objects be active only while it is current; a current scene also blends clouds
 * and time of day from the previous scene and requests fades for its terrain and prop materials.
 * Requests are merged first, OR for activation and max for fades, and then written once per object
 * or material.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
class SceneSequencer : MonoBehaviour 
{
	const float SCENE_TRANSITION_PAUSE = 0.1f;
	const float TERRAIN_AND_PROPS_FADE_BIAS = 2.0f;				// props fade in... 2x the speed of the terrain.

    [SerializeField] SkyColors timeOfDayTarget;
    [SerializeField] Transform clouds;

	[System.Serializable]
	struct Scene
	{
		public GameObject root;
		public Material[] terrain;
		public Material[] props;
		public GameObject[] additionalObjects;

		public float enableBeat;
		public float fadeOutDuration;
		public float fadeInDuration;

		public float timeOfDay;
		public bool hasClouds;
	}

	[SerializeField] Scene[] scenes = new Scene[0];
	Dictionary<Material,float> materialStates = new Dictionary<Material,float>();			// cached, so we only write materials when we have to.
	Dictionary<GameObject,bool> activationStates = new Dictionary<GameObject,bool>();

	/// <summary>
	/// A scene is current from its enableBeat until the next scene's enableBeat; the last scene has
	/// no end.
	/// </summary>
	bool IsCurrentScene(int i, float beat)
	{
		bool isBeforeNextScene = true;
		if (i < scenes.Length-1) 
		{ 
			isBeforeNextScene = (beat < scenes[i+1].enableBeat);
		}
		if (beat >= scenes[i].enableBeat && isBeforeNextScene)
		{
			return true;
		}
		return false;
	}

    /// <summary>
    /// Returns the material fade: the lesser of the in ramp and the ramp out toward the next scene,
    /// then stretched so it hits 0 slightly early. With enableBeat 16, fadeInDuration 4 and beat
    /// 18, fadeIn is 0.5 and the result 0.5*1.1-0.1 = 0.45; anything under about 0.09 becomes 0.
    /// </summary>
    float SceneFade(int i, float beat, out float fadeIn)
    {
        fadeIn = Mathf.Clamp01((beat - scenes[i].enableBeat)/scenes[i].fadeInDuration);
        float fadeOut = fadeIn;
        if (i < scenes.Length - 1) { fadeOut = Mathf.Min(fadeIn, Mathf.Clamp01((scenes[i+1].enableBeat - beat)/scenes[i].fadeOutDuration)); }
		fadeOut = Mathf.Max(0, (fadeOut * (1 + SCENE_TRANSITION_PAUSE)) - SCENE_TRANSITION_PAUSE);
		return fadeOut;
    }

    void LazySetActive(GameObject obj, bool state)
    {
        if (obj.activeSelf != state) { obj.SetActive(state); }
    }

	void ScheduleActivationState(GameObject obj, bool state)
	{
		if (activationStates.ContainsKey(obj))
		{
			activationStates[obj] = activationStates[obj] || state;
		}
		else
		{
			activationStates[obj] = state;
		}
	}

	// only do one write per go, in case multiple scenes request state changes.
	// because they enable/disable their own scene objects, even if overlapping.
	void ApplyActivationStates()
	{
		foreach (KeyValuePair<GameObject,bool> pair in activationStates)
		{
			LazySetActive(pair.Key, pair.Value);
		}
		activationStates.Clear();
	}

    float CloudScale(int i)
    {
        if (scenes[i].hasClouds == false) { return 0.55f; }
        return 0.45f;
    }

    void FadeInClouds(int i, float fade)
    {
        float scale;
        float s1 = CloudScale(i);
        if (i == 0 || scenes[i].fadeInDuration == 0.0f) { scale = s1; }
        else
        {
            float s0 = CloudScale(i-1);
            scale = s0 + (s1-s0)*fade;
        }
        clouds.localScale = Vector3.one*scale;
        // Clouds show only while the scale is below 0.525, so blending from a scene without clouds
        // to one with them shows them after a quarter of the fade-in.
        bool state = scale < 0.5250f;
        if (clouds.gameObject.activeSelf != state) { clouds.gameObject.SetActive(state); }
    }

    void FadeInTimeOfDay(int i, float fade)
    {
        if (i == 0) { timeOfDayTarget.SetTime(scenes[i].timeOfDay); }
        else
        {
            float timeOfDay = scenes[i-1].timeOfDay + (scenes[i].timeOfDay - scenes[i-1].timeOfDay)*fade;
            timeOfDayTarget.SetTime(timeOfDay);
        }
    }

	float TerrainFade(float fade)
	{
		return Mathf.Min(fade*1.5f, 1.0f);							// terrain fades faster.
	}
	
	/// <summary>
	/// Props stay at 0 until fade reaches 2/3, then climb to 1 over the last third; fade 0.8 gives
	/// 0.4. TerrainFade is already at 1 by 2/3.
	/// </summary>
	float PropsFade(float fade)
	{
		return Mathf.Max(fade*(TERRAIN_AND_PROPS_FADE_BIAS+1) - TERRAIN_AND_PROPS_FADE_BIAS, 0.0f);
	}

	void ScheduleMaterialFades(int i, float fade, ref Material[] materials)
	{
		foreach (Material mat in materials)
		{
			if (materialStates.ContainsKey(mat))
			{
				materialStates[mat] = Mathf.Max(materialStates[mat], fade);
			}
			else
			{
				materialStates[mat] = fade;
			}
		}
	}

	void ApplyMaterialFades()
	{
		foreach (KeyValuePair<Material,float> pair in materialStates)
		{
			pair.Key.SetFloat("_Fade", pair.Value);
		}
		materialStates.Clear();
	}

	void Awake()
	{
		Screen.showCursor = false;
	}

	void Update()
	{
		float beat = AudioTime.beat;

        for (int i = 0; i < scenes.Length; i++)
        {
			bool isCurrentScene = IsCurrentScene(i, beat);
			ScheduleActivationState(scenes[i].root, isCurrentScene);
			foreach (GameObject go in scenes[i].additionalObjects)
			{
				ScheduleActivationState(go, isCurrentScene);
			}
			if (isCurrentScene == false) { continue; }

			float fadeIn;
			float fade = SceneFade(i, beat, out fadeIn);
            FadeInClouds(i, fadeIn);
            FadeInTimeOfDay(i, fadeIn);
			ScheduleMaterialFades(i, TerrainFade(fade), ref scenes[i].terrain);					// would skip if seing the same scene twice.
			ScheduleMaterialFades(i, PropsFade(fade), ref scenes[i].props);						// would skip if seing the same scene twice.
		}
		// Writes happen after the loop so all scenes' requests are merged first; if no scene is
		// current, every root and extra object is deactivated.
		ApplyActivationStates();
		ApplyMaterialFades();
	}
}
