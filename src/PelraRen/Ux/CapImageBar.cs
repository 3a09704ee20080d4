/*
 * Extends the icon bar with a plus image that appears only when the value exceeds the number of
 * icons.
 */
using UnityEngine;
using UnityEngine.UI;
using PelraRen.Energy;
using PelraRen.Utility;


namespace PelraRen.Ux
{
    public class CapImageBar : AImageBar
    {
        [SerializeField] private Image plus;

        protected override void Awake()
        {
            base.Awake();

            NoDebug.Assert(plus != null, "Missing plus image reference", this);
        }

        public override void Set(int value)
        {
            // With five icons, Set(7) shows all five icons and the plus image, while Set(5) hides
            // the plus.
            base.Set(value);

            // Unset only when the editor resets a new component.
            if (plus != null)
                plus.gameObject.SetActive(value > icons.Count);
        }
    }
}
