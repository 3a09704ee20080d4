using UnityEngine;

namespace PelraRen.Input
{
    public partial class AAxis1D : MonoBehaviour, IAxis1D
    {
        /// <summary>
        /// The base axis rests at zero; each kind of axis overrides what it reads.
        /// </summary>
        public virtual float Get()
        {
            return 0f;
        }
    }
}
