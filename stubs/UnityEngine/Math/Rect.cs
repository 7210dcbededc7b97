// Stand-in for Unity's UnityEngine.Rect: plain math, no engine.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Keeps only position, size, edges, Contains and equality; Unity's Rect also has center, size,
    /// position, Overlaps and more, which this stub leaves out.
    /// </summary>
    public struct Rect : IEquatable<Rect>
    {
        float m_x, m_y, m_w, m_h;

        public Rect(float x, float y, float width, float height) { m_x = x; m_y = y; m_w = width; m_h = height; }

        public float x { get { return m_x; } set { m_x = value; } }
        public float y { get { return m_y; } set { m_y = value; } }
        public float width { get { return m_w; } set { m_w = value; } }
        public float height { get { return m_h; } set { m_h = value; } }

        // Setting a min edge keeps the opposite edge in place.
        public float xMin { get { return m_x; } set { float old = xMax; m_x = value; m_w = old - m_x; } }
        public float yMin { get { return m_y; } set { float old = yMax; m_y = value; m_h = old - m_y; } }
        public float xMax { get { return m_x + m_w; } set { m_w = value - m_x; } }
        public float yMax { get { return m_y + m_h; } set { m_h = value - m_y; } }

        public bool Contains(Vector2 point)
        {
            return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
        }

        public bool Equals(Rect other) { return m_x.Equals(other.m_x) && m_y.Equals(other.m_y) && m_w.Equals(other.m_w) && m_h.Equals(other.m_h); }
        public override bool Equals(object other) { return other is Rect && Equals((Rect)other); }
        public override int GetHashCode() { return m_x.GetHashCode() ^ (m_w.GetHashCode() << 2) ^ (m_y.GetHashCode() >> 2) ^ (m_h.GetHashCode() >> 1); }

        public override string ToString() { return ToString("F2"); }

        public string ToString(string format)
        {
            return "(x:" + Mathf.Fmt(m_x, format) + ", y:" + Mathf.Fmt(m_y, format) + ", width:" + Mathf.Fmt(m_w, format) + ", height:" + Mathf.Fmt(m_h, format) + ")";
        }
    }
}
