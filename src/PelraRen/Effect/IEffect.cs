/*
 * Contract for any effect advanced by a time step dt.
 */
namespace PelraRen.Effect
{
  public interface IEffect
  {
    void Apply(float dt);
  }
}
