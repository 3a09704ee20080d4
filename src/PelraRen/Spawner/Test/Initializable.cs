using UnityEngine;

namespace PelraRen.Spawner.Test
{
	/// <summary>
	/// Pooled test item: Setup readies a new copy, Initialize resets it for each use.
	/// </summary>
	public class Initializable : MonoBehaviour, IInitialize
	{
		public void Setup ()
		{
			Initialize ();
		}

		/// <summary>
		/// Back at its parent's origin, unrotated and active.
		/// </summary>
		public void Initialize ()
		{
			transform.localPosition = Vector3.zero;
			transform.localRotation = Quaternion.identity;
			gameObject.SetActive (true);
		}
	}
}
