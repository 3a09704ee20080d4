using UnityEngine;

namespace PelraRen.Input
{
	public partial class AButton : MonoBehaviour, IButton
	{
	}
}
