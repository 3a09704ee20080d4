/*
 * Displays a count as icons: Set activates the first value icons in list order and hides the
 * others, and Reset clears the row back to zero.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PelraRen.Energy;
using PelraRen.Utility;


namespace PelraRen.Ux
{
    public class AImageBar : MonoBehaviour
    {
        [SerializeField] protected List<Image> icons;

        protected virtual void Awake()
        {
            NoDebug.Assert(icons.Count > 0
                , "Empty icons list reference", this);
        }

        protected void Reset()
        {
            Set(0);
        }

        /// <summary>
        /// With five icons, Set(3) shows icons 0 to 2 and hides 3 and 4; zero or a negative value
        /// hides them all.
        /// </summary>
        public virtual void Set(int value)
        {
            for (int i = 0; i < icons.Count; i++)
            {
                icons[i].gameObject.SetActive(i < value);
            }
        }
    }
}
