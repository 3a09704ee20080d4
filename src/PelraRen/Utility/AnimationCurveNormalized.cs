using System;
using UnityEngine;

namespace PelraRen.Utility
{
    /// <summary>
    /// A curve drawn over 0..1 in both time and value, stretched to last duration seconds and to
    /// run from minValue to maxValue.
    /// </summary>
    [Serializable]
    public class AnimationCurveNormalized
    {
        public AnimationCurve curve = AnimationCurve.Linear(0, 0, 1, 1);
        public float duration = 1f;
        public float minValue = 0f;
        public float maxValue = 1f;

        private float curveDuration;

        public float Duration
        {
            get { return duration; }
        }

        /// <summary>
        /// Reads the curve's own length; Evaluate needs it.
        /// </summary>
        public void Initialize()
        {
            curveDuration = curve.Duration();
        }

        /// <summary>
        /// The value at time seconds, time running from 0 to Duration.
        /// </summary>
        public float Evaluate(float time)
        {
            float normalized = curve.Evaluate(time / duration * curveDuration);

            return minValue + (maxValue - minValue) * normalized;
        }
    }
}
