// Stand-in for the Curvy spline package: only what src/ calls; the track runs straight between its control points.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

namespace FluffyUnderware.Curvy
{
    public class CurvySpline : MonoBehaviour
    {
        public Vector3[] points;

        // 0 at the first point, 1 at the last, each segment an equal share; points are in world space.
        public float GetNearestPointTF(Vector3 point, Space space)
        {
            float best = float.PositiveInfinity, tf = 0;
            for (int i = 0; i + 1 < points.Length; i++)
            {
                Vector3 d = points[i + 1] - points[i];
                float t = Math.Clamp(Vector3.Dot(point - points[i], d) / Vector3.Dot(d, d), 0, 1);
                float gap = (points[i] + d * t - point).magnitude;
                if (gap < best)
                {
                    best = gap;
                    tf = (i + t) / (points.Length - 1);
                }
            }
            return tf;
        }
    }
}

namespace FluffyUnderware.DevTools
{
    // Times each Start to Stop span and keeps the last count of them.
    public class TimeMeasure
    {
        int count;
        Stopwatch watch = new Stopwatch();
        Queue<TimeSpan> spans = new Queue<TimeSpan>();

        public TimeMeasure(int count)
        {
            this.count = count;
        }

        public void Start()
        {
            watch.Restart();
        }

        public void Stop()
        {
            spans.Enqueue(watch.Elapsed);
            if (spans.Count > count)
            {
                spans.Dequeue();
            }
        }
    }
}
