/*
 * Treats this object's children, in order, as control points of a chain of cubic Bezier segments,
 * then resamples it into points spaced about sampleDistance apart. Awake resamples and SampleCount
 * resamples when no samples exist; SampleAt reads the stored points, so children moved later keep
 * the old samples until Resample runs again. Gizmos draw each segment as ten lines.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TransformCurve : MonoBehaviour
{
    const int DISPLAY_SEGMENTS = 10;
    List<Vector3> samples = new List<Vector3>();
    [SerializeField] float sampleDistance = 0.1f;
    [SerializeField] float sampleTolerance = 0.01f;

    void Awake()
    {
        Resample();
    }

    /// <summary>
    /// Segments overlap by two control points: 6 children give (6-2)/2 = 2 segments, using children
    /// 0-3 and 2-5.
    /// </summary>
    int NumSegs()
    {
        return (transform.childCount - 2)/2;
    }

    /// <summary>
    /// Evaluates the cubic at p by repeated linear interpolation between neighbouring points (de
    /// Casteljau).
    /// </summary>
    Vector3 BezierInterp(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float p)
    {
        p0 = (p1-p0)*p + p0;
        p1 = (p2-p1)*p + p1;
        p2 = (p3-p2)*p + p2;

        p0 = (p1-p0)*p + p0;
        p1 = (p2-p1)*p + p1;

        return (p1-p0)*p + p0;
    }

    Vector3 BezierInterp(Vector3[] pt, float p)
    {
        return BezierInterp(pt[0], pt[1], pt[2], pt[3], p);
    }

    void Resample()
    {
        float sd = sampleDistance*sampleDistance;
        float st = sampleTolerance*sampleTolerance;

        List<Vector3> cvs = CVs();

        samples.Clear();
        samples.Add(cvs[0]);

        float a = 0.0f;
        int nSegs = NumSegs();
        float b = nSegs;

        // Bisects the curve parameter between a, the last accepted point, and b, the curve end,
        // until the point sits sampleDistance from the last sample; the integer part of t picks
        // the segment and the fraction its local parameter. Squared lengths are compared, so a
        // point is accepted when |d² - sampleDistance²| < sampleTolerance². At most 100000 probes
        // are made.
        for(int iter=1; iter<100000; iter+=1)
        {
            float t = .5f*(a+b);
            int q = Mathf.FloorToInt(t);
            Vector3 v;
            if (q < nSegs)
            {
                Vector3 p0 = cvs[q*2 + 0];
                Vector3 p1 = cvs[q*2 + 1];
                // Inner segment ends move to the midpoint of the neighbouring control pair, so
                // adjacent segments meet there with matching tangents; the first start and last
                // end stay on the outer children.
                if (q != 0) { p0 = (p0+p1)*.5f; }
                Vector3 p2 = cvs[q*2 + 2];
                Vector3 p3 = cvs[q*2 + 3];
                if (q != nSegs-1) { p3 = (p3+p2)*.5f; }
                v = BezierInterp(p0, p1, p2, p3, t - q);
            }
            else
            {
                v = cvs[cvs.Count-1];
            }
            Vector3 d = samples[samples.Count-1] - v;
            float dSqLen = Vector3.Dot(d, d);
            if (Mathf.Abs(dSqLen - sd) < st) 
            { 
                samples.Add(v);
                a = t;
                b = nSegs;
                t = .5f*(a+b);
            }
            else
            {
                d = cvs[cvs.Count-1] - v;
                float endSqLen = Vector3.Dot(d, d);
                // Stops once the probe lands within tolerance of the last control point; that end
                // point is not appended.
                if (endSqLen < st)
                {
                    break;
                }
                else if (dSqLen < sd)
                {
                    a = t;
                    t = .5f*(a+b);
                }
                else if (dSqLen > sd)
                {
                    b = t;
                    t = .5f*(a+b);
                }
                else
                {
                }
            }
        }
    }

    List<Vector3> CVs()
    {
        List<Vector3> points = new List<Vector3>();
        for (int i=0; i<transform.childCount; i+=1)
        {
            points.Add(transform.GetChild(i).position);
        }
        return points;
    }

    IEnumerable<Vector3[]> IterSegments()
    {
        List<Vector3> cvs = CVs();

        int nSegs = (cvs.Count-2)/2;

        for (int i=0; i<nSegs; i+=1)
        {
            Vector3 p0 = cvs[i*2 + 0];
            Vector3 p1 = cvs[i*2 + 1];
            if (i != 0) { p0 = (p0+p1)*.5f; }
            Vector3 p2 = cvs[i*2 + 2];
            Vector3 p3 = cvs[i*2 + 3];
            if (i != nSegs-1) { p3 = (p3+p2)*.5f; }
            yield return new Vector3[]{p0, p1, p2, p3};
        }
    }

    public int SampleCount()
    {
        if (samples.Count == 0) { Resample(); }
        return samples.Count;
    }

    /// <summary>
    /// sample counts resampled points and wraps past either end; a fraction interpolates between
    /// neighbouring samples. normal is the horizontal side vector, for offsets across the curve.
    /// </summary>
    public void SampleAt(float sample, out Vector3 position, out Vector3 direction, out Vector3 normal)
    {
        int count = SampleCount();
        int i = Mathf.FloorToInt(sample);
        float p = sample - i;
        // Wraps negative indices too: with 10 samples, sample -1.5 floors to -2 with fraction 0.5
        // and maps to index 8, blending samples 8 and 9.
        i = ((i % count) + count) % count;
        Vector3 v0 = samples[i];
        Vector3 v1 = samples[(i+1) % count];
        position = Vector3.Lerp(v0, v1, p);
        direction = (v1-v0).normalized;
        normal = Vector3.Cross(direction, Vector3.up).normalized;
    }

    void OnDrawGizmos()
    {
        foreach (Vector3[] segment in IterSegments())
        {
            for (int i=0; i<DISPLAY_SEGMENTS; i+=1)
            {
                Gizmos.DrawLine(BezierInterp(segment, (float)i/DISPLAY_SEGMENTS), BezierInterp(segment, (float)(i+1)/DISPLAY_SEGMENTS));
            }
        }
    }
}
