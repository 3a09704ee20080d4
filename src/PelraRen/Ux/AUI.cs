using UnityEngine;

namespace PelraRen.Ux
{
    /// <summary>
    /// A screen of the menu, shown and hidden by turning its object on and off.
    /// </summary>
    public class AUI : MonoBehaviour
    {
        public void Show(bool show)
        {
            gameObject.SetActive(show);
        }
    }
}
