/*
 * Base for effects that move a camera Transform, which Awake checks is set; Axis picks the
 * coordinate an effect works on.
 */
namespace PelraRen.Effect.Camera
{
  using UnityEngine;
  using Utility;

  public class ACameraEffect : AEffect
  {
    [SerializeField]
    protected Transform targetCamera = default;

    protected virtual void Awake()
    {
      NoDebug.Assert(targetCamera != null, "Missing camera transform reference", this);
    }
  }

  public enum Axis
  {
    Horizontal,
    Vertical,
    Deep
  }
}
