/*
 * Turns a named Unity axis into button-like events with a four-state machine that Update advances
 * once per frame, while the query methods only read the current state. A move away from zero
 * enters Click and fixes the direction sign. On the next frame the machine goes to Hold, or to
 * Release if the axis is already back at zero. Hold lasts only while the axis magnitude stays
 * above the threshold, and Release waits for the axis to be exactly zero before returning to Idle.
 * Each query returns the stored direction, +1 or -1, only during its own state and 0 otherwise.
 */
using UnityEngine;

namespace PelraRen.Input
{
    public class Axis1DButton : AAxis1D
    {
        [SerializeField] private string axis               = "Horizontal";
        /// <summary>
        /// Hold ends once the magnitude drops to this value or below; at 0.99, a value of 0.5
        /// during Hold moves to Release on the next Update.
        /// </summary>
        [SerializeField] private float  holdThreshold      = 0.99f;
        private                  State  state              = State.Idle;
        /// <summary>
        /// Set only when leaving Idle, so it keeps the sign of the first nonzero reading through
        /// Hold and Release.
        /// </summary>
        private                  float  direction          = 0;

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
                    if (value != 0)
                    {
                        state = State.Click;
                        direction = value > 0 ? 1f : -1f;
                    }

                    break;
                }
                case State.Click:
                {
                    // Click always moves to Hold on the next frame while the axis stays nonzero.
                    // A tap back to zero ends it with a Release.
                    if (value != 0)
                    {
                        state = State.Hold;
                    }
                    else
                    {
                        state = State.Release;
                    }
                    
                    break;
                }
                case State.Hold:
                {
                    // Both signs are checked, so -1 keeps Hold just as +1 does.
                    if (!(value > holdThreshold || value < -holdThreshold))
                    {
                        state = State.Release;
                    }
                    
                    break;
                }
                case State.Release:
                {
                    // Release persists while the axis is anywhere off zero, so GetUp keeps
                    // returning the direction until the axis is fully released.
                    if (value == 0)
                    {
                        state = State.Idle;
                    }
                    
                    break;
                }
            }

        }

        public override float Get()
        {
            if (state == State.Hold)
            {
                return direction;
            }
            
            return 0;
        }
        
        public float GetUp()
        {
            if (state == State.Release)
            {
                return direction;
            }
            
            return 0;
        }
        
        public float GetDown()
        {
            if (state == State.Click)
            {
                return direction;
            }
            
            return 0;
        }

        private enum State
        {
            Idle,
            Click,
            Hold,
            Release
        }
    }
}
