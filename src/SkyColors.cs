/*
 * Sets sky material colors, three light colors, Unity ambient and fog, two bloom thresholds and
 * light angles from a keyframe cycle indexed by a serialized time. It runs every frame in edit
 * mode too, so changing time in the inspector previews the look.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SkyColors : MonoBehaviour
{
    [System.Serializable]
    struct TimeSet
    {
        public Color horizon;
        public Color sky;
        public Color skyPolar;
        public float power;

        public Color sun;
        public Color bounce;
        public Color ambient;
        public Color unityAmbient;

        public Color fogColor;

        public float bloomBias;
        public float glowBias;

        public float lightAngle;
    }

    [SerializeField] float time;
    [SerializeField] TimeSet[] cycle = new TimeSet[0];
    [SerializeField] Material sky;
    [SerializeField] Light sun;
    [SerializeField] Light bounce;
    [SerializeField] Light ambient;
    [SerializeField] Camera bloomGlowCamera;

    /// <summary>
    /// Only stores the value; the next Update reads it and rewrites every material, light and
    /// setting.
    /// </summary>
    public void SetTime(float time)
    {
        this.time = time;
    }

    /// <summary>
    /// Turns each light about its local x axis with the half-angle quaternion (sin, 0, 0, cos): the
    /// sun by angle plus 90 degrees, the bounce light by the negative of that, the ambient light by
    /// angle itself. Angle 30 gives 120, -120 and 30 degrees.
    /// </summary>
    void SetLightAngles(float angle)
    {
        angle *= (2.0f*Mathf.PI)/360.0f;

        float s = Mathf.Sin(angle*0.5f + Mathf.PI*0.25f);
        float c = Mathf.Cos(angle*0.5f + Mathf.PI*0.25f);

        sun.transform.localRotation = new Quaternion(s, 0, 0, c);

        s = Mathf.Sin(-angle*0.5f - Mathf.PI*0.25f);
        c = Mathf.Cos(-angle*0.5f - Mathf.PI*0.25f);

        bounce.transform.localRotation = new Quaternion(s, 0, 0, c);

        s = Mathf.Sin(angle*0.5f);
        c = Mathf.Cos(angle*0.5f);

        ambient.transform.localRotation = new Quaternion(s, 0, 0, c);
    }

    void Update()
    {
        // The camera needs at least two Bloom components: the first takes bloomBias, the second
        // glowBias.
        Bloom[] bloomEffects = bloomGlowCamera.GetComponents<Bloom>();

        // The integer part of time picks keyframes t0 and t1 and the fraction blends them: time
        // 1.25 mixes keyframes 1 and 2 at 25%. Time below 0 holds the first keyframe; at or past
        // the last index it holds the last one.
        float t = time;
        int t0 = Mathf.FloorToInt(t);
        int t1 = t0 + 1;
        t -= t0;
        if (t0 < 0)
        {
            sky.SetColor("_Color0", cycle[0].horizon);
            sky.SetColor("_Color1", cycle[0].sky);
            sky.SetColor("_Color2", cycle[0].skyPolar);
            sky.SetFloat("_Power", cycle[0].power);

            sun.color = cycle[0].sun;
            bounce.color = cycle[0].bounce;
            ambient.color = cycle[0].ambient;
            RenderSettings.ambientLight = cycle[0].unityAmbient;
            RenderSettings.fogColor = cycle[0].fogColor;
            bloomEffects[0].bloomThreshhold = cycle[0].bloomBias;
            bloomEffects[1].bloomThreshhold = cycle[0].glowBias;

            SetLightAngles(cycle[0].lightAngle);
        }
        else if (t0 >= cycle.Length-1)
        {
            int i = cycle.Length-1;
            sky.SetColor("_Color0", cycle[i].horizon);
            sky.SetColor("_Color1", cycle[i].sky);
            sky.SetColor("_Color2", cycle[i].skyPolar);
            sky.SetFloat("_Power", cycle[i].power);

            sun.color = cycle[i].sun;
            bounce.color = cycle[i].bounce;
            ambient.color = cycle[i].ambient;
            RenderSettings.ambientLight = cycle[i].unityAmbient;
            RenderSettings.fogColor = cycle[i].fogColor;
            bloomEffects[0].bloomThreshhold = cycle[i].bloomBias;
            bloomEffects[1].bloomThreshhold = cycle[i].glowBias;

            SetLightAngles(cycle[i].lightAngle);
        }
        else
        {
            sky.SetColor("_Color0", Color.Lerp(cycle[t0].horizon, cycle[t1].horizon, t));
            sky.SetColor("_Color1", Color.Lerp(cycle[t0].sky, cycle[t1].sky, t));
            sky.SetColor("_Color2", Color.Lerp(cycle[t0].skyPolar, cycle[t1].skyPolar, t));
            sky.SetFloat("_Power", cycle[t0].power + (cycle[t1].power-cycle[t0].power)*t);

            sun.color = Color.Lerp(cycle[t0].sun, cycle[t1].sun, t);
            bounce.color = Color.Lerp(cycle[t0].bounce, cycle[t1].bounce, t);
            ambient.color = Color.Lerp(cycle[t0].ambient, cycle[t1].ambient, t);
            RenderSettings.ambientLight = Color.Lerp(cycle[t0].unityAmbient, cycle[t1].unityAmbient, t);
            RenderSettings.fogColor = Color.Lerp(cycle[t0].fogColor, cycle[t1].fogColor, t);
            bloomEffects[0].bloomThreshhold = (cycle[t1].bloomBias - cycle[t0].bloomBias)*t + cycle[t0].bloomBias;
            bloomEffects[1].bloomThreshhold = (cycle[t1].glowBias - cycle[t0].glowBias)*t + cycle[t0].glowBias;

            float angle = (cycle[t1].lightAngle - cycle[t0].lightAngle)*t + cycle[t0].lightAngle;

            SetLightAngles(angle);
        }
    }
}
