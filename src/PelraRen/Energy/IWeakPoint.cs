/*
 * Contract for a target that can receive a damage amount.
 */
namespace PelraRen.Energy
{
	public interface IWeakPoint
	{
		void Damage(float amount);
	}
}
