// Stand-in for Curvy splines (FluffyUnderware.Curvy): a closed path through the spline's child transforms, and a controller that moves its object along one.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FluffyUnderware.Curvy
{
    /// <summary>
    /// A path through the world positions of this object's children, in order: straight segments, and
    /// closed (the last point joins the first, so two points make a there-and-back path).
    /// </summary>
    public class CurvySpline : MonoBehaviour
    {
        private List<Vector3> Points()
        {
            var points = new List<Vector3>();
            for (int i = 0; i < transform.childCount; i++) points.Add(transform.GetChild(i).position);
            return points;
        }

        private static float LengthOf(List<Vector3> p)
        {
            float length = 0f;
            for (int i = 0; i < p.Count; i++) length += (p[(i + 1) % p.Count] - p[i]).magnitude;
            return length;
        }

        /// <summary>World length of the closed path.</summary>
        public float Length => LengthOf(Points());

        /// <summary>World position at tf (0..1 of the length; values outside wrap around).</summary>
        public Vector3 Interpolate(float tf)
        {
            var p = Points();
            if (p.Count == 0) return transform.position;
            float d = (tf - (float)Math.Floor(tf)) * LengthOf(p);
            for (int i = 0; i < p.Count; i++)
            {
                Vector3 a = p[i], b = p[(i + 1) % p.Count];
                float segment = (b - a).magnitude;
                if (d <= segment && segment > 0f) return a + (b - a) * (d / segment);
                d -= segment;
            }
            return p[0];
        }
    }
}

namespace FluffyUnderware.Curvy.Controllers
{
    /// <summary>
    /// Moves its own object along Spline each Update by Speed * Direction units per second (the closed
    /// path wraps around) and turns it to face the way it moves. It starts at InitialPosition (0..1)
    /// when given a different spline or a new InitialPosition; with Spline null it stops where it is.
    /// </summary>
    public class SplineController : MonoBehaviour
    {
        public float Speed;
        public int Direction = 1;
        [SerializeField] private CurvySpline m_Spline;
        [SerializeField] private float m_InitialPosition;
        [NonSerialized] private CurvySpline _placedOn;
        [NonSerialized] private bool _replace;
        [NonSerialized] private float _position;

        public CurvySpline Spline { get => m_Spline; set => m_Spline = value; }
        public float InitialPosition { get => m_InitialPosition; set { m_InitialPosition = value; _replace = true; } }

        private void Update()
        {
            if (m_Spline == null) return;
            float length = m_Spline.Length;
            if (length <= 0f) return;
            if (_replace || m_Spline != _placedOn)
            {
                _position = m_InitialPosition;
                _placedOn = m_Spline;
                _replace = false;
            }
            else _position += Speed * Direction * Time.deltaTime / length;
            _position -= (float)Math.Floor(_position);

            Vector3 here = m_Spline.Interpolate(_position);
            transform.position = here;
            float sign = Math.Sign(Speed * Direction);
            Vector3 ahead = m_Spline.Interpolate(_position + sign * 0.001f) - here;
            if (sign != 0f && ahead.sqrMagnitude > 1e-10f) transform.rotation = Quaternion.LookRotation(ahead);
        }
    }
}
