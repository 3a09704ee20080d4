/*
 * Contract for anything whose energy changes by a signed amount.
 */
namespace PelraRen.Energy
{
	public interface IEnergy
	{
		void Modify(float amount);
	}
}
