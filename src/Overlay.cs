/*
 * Slides one caption horizontally in and out on the music's beat, hiding it outside its window.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Overlay : MonoBehaviour
{
    [System.Serializable]
    struct Caption
    {
        public float inBeat;
        public float inDuration;
        public float outBeat;
        public float outDuration;
        public Transform caption;
        public float offScreen;
        public float target;
    }

    [SerializeField] Caption caption;

    void Update()
    {
        // Fade ramps up over inDuration beats from inBeat and down over outDuration beats toward
        // outBeat; the smaller ramp wins and a negative one hides the caption. With inBeat 8,
        // inDuration 2, outBeat 20, outDuration 4, beat 9 gives 0.5, which the 0.4 power eases to
        // about 0.76.
        float fade = (AudioTime.beat-caption.inBeat) / caption.inDuration;
        if (fade < 0.0f)
        {
            if (caption.caption.gameObject.activeSelf == true) { caption.caption.gameObject.SetActive(false); }
            return;
        }
        fade = Mathf.Min(fade, (caption.outBeat-AudioTime.beat) / caption.outDuration);
        if (fade < 0.0f)
        {
            if (caption.caption.gameObject.activeSelf == true) { caption.caption.gameObject.SetActive(false); }
            return;
        }

        if (caption.caption.gameObject.activeSelf == false) { caption.caption.gameObject.SetActive(true); }
        fade = Mathf.Pow(fade, 0.4f);

        Vector3 pos = caption.caption.localPosition;
        pos.x = (caption.target - caption.offScreen)*Mathf.Clamp01(fade) + caption.offScreen;
        caption.caption.localPosition = pos;
    }
}
