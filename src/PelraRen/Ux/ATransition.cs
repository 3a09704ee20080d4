/*
 * Base for timed UI transitions: the serialized state picks the direction, In and Out set it
 * before calling the subclass's Play, and Awake caches the curve's length, which subclasses use as
 * the end of their timer and Duration reports. Subclasses raise and clear transitioning;
 * IsTransitioning only reads it.
 */
using UnityEngine;
using PelraRen.Utility;

namespace PelraRen.Ux
{
    public enum TransitionState
    {
        In,
        Out
    }

    public abstract class ATransition : MonoBehaviour, IPlayable
    {
        [SerializeField] protected TransitionState state;
        [SerializeField] protected AnimationCurve curve;

        protected float curveDuration;
        protected bool transitioning;

        protected virtual void Awake()
        {
            NoDebug.Assert(curve.keys.Length > 0, "Empty fade curve", this);
            curveDuration = curve.Duration();
            transitioning = false;
        }

        public abstract void Play();

        public void In()
        {
            state = TransitionState.In;
            Play();
        }

        public void Out()
        {
            state = TransitionState.Out;
            Play();
        }

        public bool IsTransitioning()
        {
            return transitioning;
        }

        public virtual float Duration()
        {
            return curveDuration;
        }

        public void Pause()
        {
        }

        public void Stop()
        {
        }
    }
}
