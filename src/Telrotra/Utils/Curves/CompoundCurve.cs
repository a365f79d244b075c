using UnityEngine;

namespace Telrotra.Utils.Curves
{
    /// <summary>
    /// A chain of cubic Bézier segments through the points, in this object's space: points 0-3
    /// are the first segment, 3-6 the second (sharing point 3), and so on. With fewer than four
    /// points the chain is a straight line from the first point to the last. Positions and
    /// directions are given in world space; t runs from 0 at the start to 1 at the end.
    /// </summary>
    public class CompoundCurve : MonoBehaviour
    {
        /// <summary>
        /// Samples per segment used to measure the arc length.
        /// </summary>
        private const int LENGTH_SAMPLES = 16;

        [SerializeField]
        private Vector3[] points = new Vector3[0];

        /// <summary>
        /// World-space length along the curve.
        /// </summary>
        public float length
        {
            get { return ArcLength(1f); }
        }

        private int SegmentCount
        {
            get { return points.Length >= 4 ? (points.Length - 1) / 3 : (points.Length >= 2 ? 1 : 0); }
        }

        public Vector3 Evaluate(float t)
        {
            if (points.Length == 0)
            {
                return transform.position;
            }
            if (points.Length == 1)
            {
                return transform.TransformPoint(points[0]);
            }

            int segment;
            float u = Locate(t, out segment);
            if (points.Length < 4)
            {
                return transform.TransformPoint(Vector3.Lerp(points[0], points[points.Length - 1], u));
            }

            int i = segment * 3;
            float v = 1f - u;
            Vector3 local = v * v * v * points[i] + 3f * v * v * u * points[i + 1] + 3f * v * u * u * points[i + 2] + u * u * u * points[i + 3];
            return transform.TransformPoint(local);
        }

        /// <summary>
        /// World-space tangent at t (the change of position over t, not normalised). A curve with
        /// no extent points along this object's forward axis.
        /// </summary>
        public Vector3 Derivative(float t)
        {
            Vector3 local = Vector3.zero;
            if (points.Length >= 4)
            {
                int segment;
                float u = Locate(t, out segment);
                int i = segment * 3;
                float v = 1f - u;
                local = 3f * v * v * (points[i + 1] - points[i]) + 6f * v * u * (points[i + 2] - points[i + 1]) + 3f * u * u * (points[i + 3] - points[i + 2]);
                local *= SegmentCount;
            }
            else if (points.Length >= 2)
            {
                local = points[points.Length - 1] - points[0];
            }

            if (local.sqrMagnitude < 1e-12f)
            {
                return transform.forward;
            }
            return transform.TransformDirection(local);
        }

        /// <summary>
        /// Turns a fraction of the curve's length (0..1, clamped) into the t that lies that far
        /// along it, so that moving the fraction evenly moves evenly along the curve. The search
        /// halves its interval precisionIterations times.
        /// </summary>
        public float Reparameterize(float t, int precisionIterations)
        {
            if (float.IsNaN(t))
            {
                return 0f;
            }
            t = Mathf.Clamp01(t);
            float total = length;
            if (total <= 0f)
            {
                return t;
            }

            float target = t * total;
            float low = 0f;
            float high = 1f;
            for (int i = 0; i < precisionIterations; i++)
            {
                float middle = (low + high) * 0.5f;
                if (ArcLength(middle) < target)
                {
                    low = middle;
                }
                else
                {
                    high = middle;
                }
            }
            return (low + high) * 0.5f;
        }

        /// <summary>
        /// World-space length from the start to t.
        /// </summary>
        private float ArcLength(float t)
        {
            int segments = SegmentCount;
            if (segments == 0)
            {
                return 0f;
            }

            int steps = Mathf.Max(1, Mathf.CeilToInt(Mathf.Clamp01(t) * segments * LENGTH_SAMPLES));
            float sum = 0f;
            Vector3 previous = Evaluate(0f);
            for (int i = 1; i <= steps; i++)
            {
                Vector3 current = Evaluate(Mathf.Clamp01(t) * i / steps);
                sum += Vector3.Distance(previous, current);
                previous = current;
            }
            return sum;
        }

        /// <summary>
        /// The segment t falls in, and t within that segment (0..1).
        /// </summary>
        private float Locate(float t, out int segment)
        {
            int segments = SegmentCount;
            float scaled = Mathf.Clamp01(t) * segments;
            segment = Mathf.Min(Mathf.FloorToInt(scaled), segments - 1);
            return scaled - segment;
        }
    }
}
