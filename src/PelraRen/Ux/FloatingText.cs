using TMPro;
using UnityEngine;
using PelraRen.Utility;


namespace PelraRen.Ux
{
    /// <summary>
    /// A pooled label that PopupController places and fills.
    /// </summary>
    public class FloatingText : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI text;

        private void Awake()
        {
            NoDebug.Assert(text != null, "Missing text reference", this);
        }

        public void SetText(string message)
        {
            text.text = message;
        }
    }
}
