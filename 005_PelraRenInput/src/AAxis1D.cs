using UnityEngine;

namespace PelraRen.Input
{
    public partial class AAxis1D : MonoBehaviour, IAxis1D
    {
    }
}
