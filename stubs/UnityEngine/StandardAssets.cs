// Stand-in for Unity's standard image effects Bloom and DepthOfFieldScatter: public fields only,
// kept for a run to read back; nothing is rendered.
using UnityEngine;

public class Bloom : MonoBehaviour
{
    public float bloomThreshhold;
}

public class DepthOfFieldScatter : MonoBehaviour
{
    public float focalDistance01;
    public float focalSize;
    public float aperture;
}
