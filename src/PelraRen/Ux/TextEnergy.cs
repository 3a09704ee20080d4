/*
 * Shows actualEnergy as text by assigning it to the text output every frame; TMProRefresh and
 * UITextRefresh skip values that have not changed.
 */
using UnityEngine;
using PelraRen.Energy;
using PelraRen.Utility;


namespace PelraRen.Ux
{
    public class TextEnergy : AEnergy
    {
        [SerializeField] private ATextRefresh energyText;

        protected override void Awake()
        {
            base.Awake();
        }

        private void Update()
        {
            energyText.Text = actualEnergy.ToString();
        }
    }
}
