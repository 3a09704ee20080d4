/*
 * Writes to a TextMeshPro UI label, skipping any write equal to the last value set, so callers can
 * assign the same text every frame without touching the label.
 */
using TMPro;
using UnityEngine;
using PelraRen.Utility;


namespace PelraRen.Ux
{
    public class TMProRefresh : ATextRefresh
    {
        [SerializeField] private TextMeshProUGUI textToUpdate;

        private void Awake()
        {
            NoDebug.Assert(textToUpdate != null, "missing TMPro text reference", this);
        }

        public override void Initialize()
        {
            actualText = "";
            textToUpdate.text = "";
        }

        protected override void ChangeText(string newText)
        {
            // This check uses actualText, the last value passed in, while GetText reads the label
            // itself.
            if (actualText.Equals(newText))
            {
                return;
            }

            actualText = newText;
            textToUpdate.text = newText;
        }

        protected override string GetText()
        {
            return textToUpdate.text;
        }
    }
}
