using UnityEngine;

namespace PelraRen.Utility
{
    public static class AnimationCurveExtensions
    {
        /// <summary>
        /// The time of the curve's last key.
        /// </summary>
        public static float Duration(this AnimationCurve curve)
        {
            return curve.keys[curve.length - 1].time;
        }
    }
}
