/*
 * Turns damage into a negative Modify on the linked AEnergy, which clamps the result at zero.
 */
using UnityEngine;
using PelraRen.Utility;
namespace PelraRen.Energy
{
	/// <summary>
	/// Un punto que "consume energía".
	/// </summary>
	public partial class AWeakPoint : MonoBehaviour, IWeakPoint
	{
		[SerializeField] protected AEnergy energy;

		protected virtual void Awake()
		{
			NoDebug.Assert(energy != null, "Missing energy reference", this);
		}
		public virtual void Damage(float amount)
		{
			energy.Modify(-amount);
		}
	}
}
