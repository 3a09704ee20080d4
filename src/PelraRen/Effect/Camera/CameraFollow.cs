/*
 * Moves the camera toward a target position plus a fixed pivot offset. Each Apply either snaps it
 * there or eases each axis with Mathf.SmoothDamp, using that axis's own smooth time.
 */
namespace PelraRen.Effect.Camera
{
  using UnityEngine;
  using Utility;

  public class CameraFollow : ACameraEffect
  {
    [SerializeField]
    private Transform target = default;
    [SerializeField]
    private Vector3 pivot = Vector3.zero;
    [SerializeField]
    private FollowType followType = default;
    [SerializeField]
    private Vector3 smoothTime = Vector3.zero;

    private Vector3 velocity = Vector3.one * 0.1f;

    private bool IsSmoothDamp => followType == FollowType.SmoothDamp;

    protected override void Awake()
    {
      base.Awake();
      NoDebug.Assert(target != null, "Missing target transform reference", this);
    }

    public override void Apply(float dt)
    {
      var position = target.position;

      // Pivot is an offset from the target: a target at (2,0,0) with pivot (0,1,-10) makes the
      // camera aim for (2,1,-10).
      position += pivot;

      switch (followType)
      {
        case FollowType.Instant:
          targetCamera.position = position;
          break;

        case FollowType.SmoothDamp:
          // This SmoothDamp overload reads Time.deltaTime itself and updates the per-axis velocity
          // passed by ref, so dt does not change the result.
          position.x = Mathf.SmoothDamp(targetCamera.position.x, position.x, ref velocity.x, smoothTime.x);
          position.y = Mathf.SmoothDamp(targetCamera.position.y, position.y, ref velocity.y, smoothTime.y);
          position.z = Mathf.SmoothDamp(targetCamera.position.z, position.z, ref velocity.z, smoothTime.z);

          targetCamera.position = position;
          break;
      }
    }
  }

  public enum FollowType
  {
    Instant,
    SmoothDamp
  }
}
