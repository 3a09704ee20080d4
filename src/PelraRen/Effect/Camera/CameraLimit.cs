/*
 * Clamps the camera's coordinate on one chosen axis into the range minimum to maximum and leaves
 * the other coordinates as they are. It rewrites the whole position, so an effect applied after it
 * can move the camera out again.
 */
namespace PelraRen.Effect.Camera
{
  using UnityEngine;
  using Utility;

  public class CameraLimit : ACameraEffect
  {
    [SerializeField]
    private Axis axis = default;
    [SerializeField]
    private float minimum = default;
    [SerializeField]
    private float maximum = default;

    public override void Apply(float dt)
    {
      var position = targetCamera.position;

      switch (axis)
      {
        case Axis.Horizontal:
          // Maximum is tested first. With maximum 10 and minimum -10, a value of 12 becomes 10,
          // and if minimum exceeds maximum, values above maximum land on maximum.
          if (position.x > maximum)
          {
            position.x = maximum;
          }
          else if (position.x < minimum)
          {
            position.x = minimum;
          }
          break;

        case Axis.Vertical:
          if (position.y > maximum)
          {
            position.y = maximum;
          }
          else if (position.y < minimum)
          {
            position.y = minimum;
          }
          break;

        case Axis.Deep:
          if (position.z > maximum)
          {
            position.z = maximum;
          }
          else if (position.z < minimum)
          {
            position.z = minimum;
          }
          break;
      }

      targetCamera.position = position;
    }
  }
}
