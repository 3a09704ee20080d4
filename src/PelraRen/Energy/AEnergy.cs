/*
 * Holds an object's energy, filled to maxEnergy on Awake and kept between zero and maxEnergy by
 * Modify.
 */
using UnityEngine;

namespace PelraRen.Energy
{
	public partial class AEnergy:MonoBehaviour, IEnergy
	{
		[SerializeField] protected float maxEnergy = 100f;
		protected float actualEnergy;
		protected float ooMaxEnergy;

		public float ActualEnergy => actualEnergy;
		public float MaxEnergy => maxEnergy;
		public float Normalize => actualEnergy * ooMaxEnergy;
		protected virtual void Awake()
		{
			// Caches the reciprocal so Normalize multiplies; for example, a max of 100 gives 0.01,
			// so 40 energy reads 0.4.
			ooMaxEnergy = 1f /maxEnergy;
			Initialize();
		}
		public virtual void Initialize()
		{
			actualEnergy = maxEnergy;
		}
		public virtual void Modify(float amount)
		{
			actualEnergy += amount;
			
			if(actualEnergy > maxEnergy)
				actualEnergy = maxEnergy;
			else if(actualEnergy < 0)
				actualEnergy = 0;
		}
	}
}
