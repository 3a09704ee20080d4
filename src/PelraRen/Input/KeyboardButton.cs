/*
 * Reads a configured key through Unity's key queries, unless a simulated value has been switched
 * in. StartSimulate makes all three queries return the given value, and EndSimulate restores the
 * real key.
 */
using UnityEngine;

namespace PelraRen.Input
{
    public class KeyboardButton : AButton
    {
        [SerializeField] private KeyCode keyCode;
        private bool                     realInput = true;
        private bool                     simulatedValue;

        public void StartSimulate(bool value)
        {
            SimulateKey(value, true);
        }

        public void EndSimulate()
        {
            SimulateKey(false, false);
        }

        /// <summary>
        /// realInput is the inverse of simulate, so one call both switches the source and stores
        /// the value; ending stores false.
        /// </summary>
        private void SimulateKey(bool value, bool simulate)
        {
            realInput      = !simulate;
            simulatedValue = value;
        }

        public override bool Get()
        {
            if (realInput)
            {
                return UnityEngine.Input.GetKey(keyCode);
            }

            return simulatedValue;
        }

        /// <summary>
        /// While simulating, this query returns the same stored value as Get and GetUp.
        /// </summary>
        public override bool GetDown()
        {
            if (realInput)
            {
                return UnityEngine.Input.GetKeyDown(keyCode);
            }

            return simulatedValue;
        }
        
        public override bool GetUp()
        {
            if (realInput)
            {
                return UnityEngine.Input.GetKeyUp(keyCode);
            }

            return simulatedValue;
        }
    }
}
