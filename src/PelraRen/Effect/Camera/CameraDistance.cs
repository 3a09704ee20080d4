/*
 * Drags the camera along one chosen axis so it never gets more than maxDistance behind or ahead of
 * a target, and leaves the other two coordinates alone. Awake checks both references. Each Apply
 * reads the signed gap, target minus camera, and moves the camera only when that gap is out of
 * range.
 */
namespace PelraRen.Effect.Camera
{
  using UnityEngine;
  using Utility;

  public class CameraDistance : ACameraEffect
  {
    [SerializeField]
    private Transform target = default;
    [SerializeField]
    private Axis axis = default;
    [SerializeField]
    private float maxDistance = default;

    protected override void Awake()
    {
      base.Awake();
      NoDebug.Assert(target != null, "Missing target reference", this);
    }

    public override void Apply(float dt)
    {
      var position = targetCamera.position;
      var distance = 0f;

      switch (axis)
      {
        case Axis.Horizontal:
          distance = target.position.x - targetCamera.position.x;

          // A gap beyond the limit pulls the camera to exactly maxDistance from the target. With
          // target x 10, camera x 3 and maxDistance 5, the gap is 7, so camera x becomes 5; with
          // target 0 and camera 8 the gap is -8, so camera x becomes 5.
          if (distance > maxDistance)
          {
            position.x = target.position.x - maxDistance;
          }
          else if (distance < -maxDistance)
          {
            position.x = target.position.x + maxDistance;
          }
          break;

        case Axis.Vertical:
          distance = target.position.y - targetCamera.position.y;

          if (distance > maxDistance)
          {
            position.y = target.position.y - maxDistance;
          }
          else if (distance < -maxDistance)
          {
            position.y = target.position.y + maxDistance;
          }
          break;

        case Axis.Deep:
          distance = target.position.z - targetCamera.position.z;

          if (distance > maxDistance)
          {
            position.z = target.position.z - maxDistance;
          }
          else if (distance < -maxDistance)
          {
            position.z = target.position.z + maxDistance;
          }
          break;
      }

      targetCamera.position = position;
    }
  }
}
