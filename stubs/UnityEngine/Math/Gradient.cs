// Stand-in for Unity's UnityEngine.Gradient, GradientColorKey and GradientAlphaKey: plain math, no engine.
namespace UnityEngine
{
    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;

        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    public class Gradient
    {
        GradientColorKey[] m_colorKeys;
        GradientAlphaKey[] m_alphaKeys;

        public Gradient()
        {
            m_colorKeys = new[] { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
            m_alphaKeys = new[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };
        }

        public Color Evaluate(float time)
        {
            time = Mathf.Clamp01(time);
            Color c = Color.white;
            int n = m_colorKeys.Length;
            if (n > 0)
            {
                if (time <= m_colorKeys[0].time) c = m_colorKeys[0].color;
                else if (time >= m_colorKeys[n - 1].time) c = m_colorKeys[n - 1].color;
                else
                {
                    for (int i = 0; i < n - 1; i++)
                    {
                        GradientColorKey k0 = m_colorKeys[i], k1 = m_colorKeys[i + 1];
                        if (time >= k0.time && time <= k1.time)
                        {
                            float dt = k1.time - k0.time;
                            c = Color.LerpUnclamped(k0.color, k1.color, dt > 0f ? (time - k0.time) / dt : 1f);
                            break;
                        }
                    }
                }
            }

            float alpha = 1f;
            int m = m_alphaKeys.Length;
            if (m > 0)
            {
                if (time <= m_alphaKeys[0].time) alpha = m_alphaKeys[0].alpha;
                else if (time >= m_alphaKeys[m - 1].time) alpha = m_alphaKeys[m - 1].alpha;
                else
                {
                    for (int i = 0; i < m - 1; i++)
                    {
                        GradientAlphaKey k0 = m_alphaKeys[i], k1 = m_alphaKeys[i + 1];
                        if (time >= k0.time && time <= k1.time)
                        {
                            float dt = k1.time - k0.time;
                            alpha = Mathf.LerpUnclamped(k0.alpha, k1.alpha, dt > 0f ? (time - k0.time) / dt : 1f);
                            break;
                        }
                    }
                }
            }

            c.a = alpha;
            return c;
        }
    }
}
