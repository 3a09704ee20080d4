using UnityEngine;

namespace PelraRen.Feedback
{
    /// <summary>
    /// Alpha that follows a curve for duration seconds, once or looped. Everything the first
    /// Update reads is serialized, because subclasses replace Awake.
    /// </summary>
    public class AAlphaFeedback : MonoBehaviour, IInitialize
    {
        [SerializeField] protected AnimationCurve curve;
        [SerializeField] protected float duration = 1f;
        [SerializeField] protected bool loop;
        [SerializeField] protected Color baseColor = Color.white;

        protected float timer;

        protected virtual void Awake()
        {
            Initialize();
        }

        /// <summary>
        /// Starts the curve over from time zero.
        /// </summary>
        public virtual void Initialize()
        {
            timer = 0f;
        }
    }
}
