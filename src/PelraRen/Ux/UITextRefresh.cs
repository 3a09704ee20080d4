/*
 * Writes to a legacy UI Text label, skipping any write equal to the last value set, so repeated
 * equal assignments leave the label alone.
 */
using UnityEngine;
using UnityEngine.UI;
using PelraRen.Utility;


namespace PelraRen.Ux
{
    public class UITextRefresh : ATextRefresh
    {
        [SerializeField] private Text textToUpdate;

        private void Awake()
        {
            NoDebug.Assert(textToUpdate != null, "missing text reference", this);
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
