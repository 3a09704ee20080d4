using UnityEngine;

namespace PelraRen.Input
{
    public class Axis1DButton : AAxis1D
    {
        [SerializeField] private string axis               = "Horizontal";
        [SerializeField] private float  holdThreshold      = 0.99f;
        private                  State  state              = State.Idle;

        private void Awake()
        {
            state = State.Idle;
        }
        
        private void Update()
        {
            float value = UnityEngine.Input.GetAxis(axis);

            switch (state)
            {
                case State.Idle:
                {
                    // Any nonzero value counts as a press, including small drift below the hold
                    // threshold.
                    if (value != 0)
                    {
                        state = State.Click;
                    }

                    break;
                }
                case State.Click:
                {
                    // Click always moves to Hold on the next frame while the axis stays nonzero.
                    if (value != 0)
                    {
                        state = State.Hold;
                    }
                    
                    break;
                }
                case State.Hold:
                {
                    // Hold ends once the magnitude drops to the threshold or below, e.g. 0.99 or
                    // less with the default value.
                    if (!(value > holdThreshold || value < -holdThreshold))
                    {
                        state = State.Release;
                    }
                    
                    break;
                }
                case State.Release:
                {
                    // Release stays until the axis returns exactly to zero, so a partly released
                    // stick keeps reporting Release.
                    if (value == 0)
                    {
                        state = State.Idle;
                    }
                    
                    break;
                }
            }

        }

        /// <summary>
        /// Returns plus or minus one only while in Hold, otherwise zero.
        /// </summary>
        public override float Get()
        {
            if (state == State.Hold)
            {
                // The sign is read again from the live axis, so a value of exactly 0 here yields
                // -1.
                return UnityEngine.Input.GetAxis(axis) > 0 ? 1f : -1f;
            }
            
            return 0;
        }
        
        public float GetUp()
        {
            if (state == State.Release)
            {
                return UnityEngine.Input.GetAxis(axis) > 0 ? 1f : -1f;
            }
            
            return 0;
        }
        
        public float GetDown()
        {
            if (state == State.Click)
            {
                return UnityEngine.Input.GetAxis(axis) > 0 ? 1f : -1f;
            }
            
            return 0;
        }

        /// <summary>
        /// Phases advance one step per Update, so Click and Release each last at least one frame
        /// before the next phase.
        /// </summary>
        private enum State
        {
            Idle,
            Click,
            Hold,
            Release
        }
    }
}
