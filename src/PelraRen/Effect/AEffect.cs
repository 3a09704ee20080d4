/*
 * Base Unity component for effects; its Apply(dt) does nothing unless a subclass overrides it.
 */
namespace PelraRen.Effect
{
  using UnityEngine;

  public class AEffect : MonoBehaviour, IEffect
  {
    public virtual void Apply(float dt)
    {
    }
  }
}
