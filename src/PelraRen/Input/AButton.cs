using UnityEngine;

namespace PelraRen.Input
{
	public partial class AButton : MonoBehaviour, IButton
	{
		/// <summary>
		/// The base reports no press; each kind of button overrides what it reads.
		/// </summary>
		public virtual bool GetDown()
		{
			return false;
		}

		public virtual bool Get()
		{
			return false;
		}

		public virtual bool GetUp()
		{
			return false;
		}
	}
}
