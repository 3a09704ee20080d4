using UnityEngine;

namespace PelraRen.Utility
{
    public static class AnimatorExtensions
    {
        /// <summary>
        /// The length in seconds of the state the layer is playing.
        /// </summary>
        public static float Duration(this Animator animator, int layer)
        {
            return animator.GetCurrentAnimatorStateInfo(layer).length;
        }
    }
}
