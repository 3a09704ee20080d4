using UnityEngine;

namespace PelraRen.Input
{
    public partial class AAxis2D : MonoBehaviour, IAxis2D
    {
    }
}
