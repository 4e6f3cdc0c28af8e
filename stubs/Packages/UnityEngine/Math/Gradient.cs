// Stand-in for Unity's Gradient: colour keys and alpha keys over 0..1, blended linearly (or held, in Fixed mode).
using System;

namespace UnityEngine
{
    public enum GradientMode
    {
        Blend = 0,
        Fixed = 1,
    }

    [Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color col, float time)
        {
            color = col;
            this.time = time;
        }
    }

    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;

        public GradientAlphaKey(float alpha, float time)
        {
            this.alpha = alpha;
            this.time = time;
        }
    }

    [Serializable]
    public class Gradient
    {
        /// <summary>
        /// Unlike Unity's Gradient, this stub has no colorKeys, alphaKeys or SetKeys to change
        /// these keys.
        /// </summary>
        [SerializeField] private GradientColorKey[] m_ColorKeys =
            { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };

        [SerializeField] private GradientAlphaKey[] m_AlphaKeys =
            { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        public GradientMode mode = GradientMode.Blend;

        public Color Evaluate(float time)
        {
            Color c = Color.white;
            if (m_ColorKeys.Length > 0)
            {
                Sample(m_ColorKeys.Length, i => m_ColorKeys[i].time, time, out int i0, out int i1, out float t);
                c = Color.LerpUnclamped(m_ColorKeys[i0].color, m_ColorKeys[i1].color, t);
            }
            float alpha = 1f;
            if (m_AlphaKeys.Length > 0)
            {
                Sample(m_AlphaKeys.Length, i => m_AlphaKeys[i].time, time, out int i0, out int i1, out float t);
                alpha = Mathf.LerpUnclamped(m_AlphaKeys[i0].alpha, m_AlphaKeys[i1].alpha, t);
            }
            c.a = alpha;
            return c;
        }

        // Finds the keys around the time and the blend between them (0 or 1 in Fixed mode: the key at or after the time).
        private void Sample(int count, Func<int, float> timeOf, float time, out int i0, out int i1, out float t)
        {
            i0 = 0;
            i1 = 0;
            t = 0f;
            if (time <= timeOf(0)) return;
            if (time >= timeOf(count - 1))
            {
                i0 = i1 = count - 1;
                return;
            }
            int i = 0;
            while (timeOf(i + 1) < time) i++;
            i0 = i;
            i1 = i + 1;
            if (mode == GradientMode.Fixed)
            {
                i0 = i1;
                return;
            }
            float span = timeOf(i1) - timeOf(i0);
            t = span > 0f ? (time - timeOf(i0)) / span : 1f;
        }
    }
}
