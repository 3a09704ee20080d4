/*
 * Reads a configured mouse button through Unity's key queries, unless a simulated value is in use.
 * StartSimulate makes GetDown, Get and GetUp all return one stored value, and EndSimulate switches
 * back to real input.
 */
using UnityEngine;

namespace PelraRen.Input
{
    public class MouseButton : AButton
    {
        [SerializeField] private MouseCode mouseCode;
        private bool                       realInput = true;
        private bool                       simulatedValue;

        public void StartSimulate(bool value)
        {
            SimulateMouse(value, true);
        }

        public void EndSimulate()
        {
            SimulateMouse(false, false);
        }

        /// <summary>
        /// Ending a simulation sets the stored value to false and turns real input back on.
        /// </summary>
        private void SimulateMouse(bool value, bool simulate)
        {
            realInput      = !simulate;
            simulatedValue = value;
        }

        public override bool GetDown()
        {
            if (realInput)
            {
                // The MouseCode is cast to KeyCode by its integer value, so a mouse button can be
                // passed to the key queries.
                return UnityEngine.Input.GetKeyDown((KeyCode)mouseCode);
            }

            return simulatedValue;
        }

        public override bool Get()
        {
            if (realInput)
            {
                return UnityEngine.Input.GetKey((KeyCode)mouseCode);
            }

            return simulatedValue;
        }

        public override bool GetUp()
        {
            if (realInput)
            {
                return UnityEngine.Input.GetKeyUp((KeyCode)mouseCode);
            }

            return simulatedValue;
        }
    }
}
