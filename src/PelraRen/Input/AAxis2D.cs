using UnityEngine;

namespace PelraRen.Input
{
    public partial class AAxis2D : MonoBehaviour, IAxis2D
    {
        /// <summary>
        /// The base axes rest at zero; each kind of axis overrides what it reads.
        /// </summary>
        public virtual Vector2 Get()
        {
            return Vector2.zero;
        }
    }
}
