/*
 * Reads two named Unity axes as one Vector2, or a whole vector set by StartSimulate in their
 * place. EndSimulate clears the stored vector and returns to real input.
 */
using UnityEngine;

namespace PelraRen.Input
{
    public class PadAxis2D : AAxis2D
    {
        [SerializeField] private string horizontal              = "Horizontal";
        [SerializeField] private string vertical                = "Vertical";
        private                  bool   realInput               = true;
        private                  Vector2 simulatedValue         = Vector2.zero;

        public void StartSimulate(Vector2 value)
        {
            SimulatePad(value, true);
        }

        public void EndSimulate()
        {
            SimulatePad(Vector2.zero, false);
        }

        private void SimulatePad(Vector2 value, bool simulate)
        {
            realInput      = !simulate;
            simulatedValue = value;
        }

        /// <summary>
        /// In real mode, x and y are read separately from the horizontal and vertical axis names.
        /// In simulated mode, the stored vector replaces both, so StartSimulate(new Vector2(0.5f,
        /// -1f)) makes this return (0.5, -1).
        /// </summary>
        public override Vector2 Get()
        {
            Vector2 value = Vector2.zero;

            if (realInput)
            {
                value.x = UnityEngine.Input.GetAxis(horizontal);
                value.y = UnityEngine.Input.GetAxis(vertical);
            }
            else
            {
                value = simulatedValue;
            }

            return value;
        }
    }
}
