/*
 * Reads one named Unity axis, or a value set by StartSimulate in its place. EndSimulate clears
 * that value to 0 and returns to the real axis.
 */
using UnityEngine;

namespace PelraRen.Input
{
    public class PadAxis1D : AAxis1D
    {
        [SerializeField] private string axis          = "Horizontal";
        private                  bool   realInput     = true;
        private                  float  simulatedValue;

        public void StartSimulate(float value)
        {
            SimulatePad(value, true);
        }

        public void EndSimulate()
        {
            SimulatePad(0, false);
        }

        private void SimulatePad(float value, bool simulate)
        {
            realInput      = !simulate;
            simulatedValue = value;
        }

        /// <summary>
        /// Calling StartSimulate(0.5f) makes this return 0.5 until EndSimulate is called, whatever
        /// the real axis reports.
        /// </summary>
        public override float Get()
        {
            if (realInput)
            {
                return UnityEngine.Input.GetAxis(axis);
            }

            return simulatedValue;
        }
    }
}
