/*
 * Drives the camera's z as its Awake-time value plus an offset read from a normalized curve, at a
 * timer between zero and the curve's duration. Timed zooms run the timer forward or back by dt on
 * each Apply until it reaches an end. Step zooms jump it by a fixed fraction of the duration, and
 * Apply then leaves the timer where it is. Once stopped, the camera is rewritten only when
 * holdAtEnd is set.
 */
namespace PelraRen.Effect.Camera
{
  using UnityEngine;
  using Utility;

  public class CameraZoom : ACameraEffect
  {
    [SerializeField]
    private AnimationCurveNormalized curveNormalized = default;
    [SerializeField]
    private bool holdAtEnd = default;
    [SerializeField]
    private int steps = 1;

    private ZoomType zoomType;
    private bool playing;
    private float cameraStartZ;
    private float timer;
    private float step = 1f;

    protected override void Awake()
    {
      base.Awake();
      curveNormalized.Initialize();
      cameraStartZ = targetCamera.position.z;
      playing = false;
      // Each step covers 1/steps of the curve: with steps 4 and duration 2, one StepIn moves the
      // timer by 0.5.
      step = 1f / steps;
    }

    private void Zoom(ZoomType zoom)
    {
      zoomType = zoom;

      switch (zoomType)
      {
        case ZoomType.TimeIn:
          timer = 0f;
          break;

        case ZoomType.TimeOut:
          // Zooming out starts from the end of the curve and runs back toward zero. A step zoom
          // starts from where the camera is.
          timer = curveNormalized.Duration;
          break;
      }

      playing = true;
    }

    private void Step(float direction)
    {
      if (!playing)
      {
        if (direction > 0f)
        {
          Zoom(ZoomType.StepIn);
        }
        else
        {
          Zoom(ZoomType.StepOut);
        }
      }

      // A step adds to the timer rather than resetting it, so repeated steps add up; Apply then
      // clamps the timer and stops playing at either end.
      timer += direction * curveNormalized.Duration;
    }

    [ContextMenu("Zoom In")]
    public void ZoomIn()
    {
      Zoom(ZoomType.TimeIn);
    }

    [ContextMenu("Zoom Out")]
    public void ZoomOut()
    {
      Zoom(ZoomType.TimeOut);
    }

    [ContextMenu("Step In")]
    public void StepIn()
    {
      Step(step);
    }

    [ContextMenu("Step Out")]
    public void StepOut()
    {
      Step(-step);
    }

    public void ZoomMax(bool hold = false)
    {
      holdAtEnd = hold;

      ZoomIn();

      // Jumping the timer to the end makes the next Apply clamp it at the duration, stop playing
      // and set the curve's final offset.
      timer = curveNormalized.Duration;
    }

    #region IEffect
    public override void Apply(float dt)
    {
      var position = targetCamera.position;

      if (!playing)
      {
        if (holdAtEnd)
        {
          position.z = cameraStartZ + curveNormalized.Evaluate(timer);
          targetCamera.position = position;
        }
        return;
      }

      switch (zoomType)
      {
        case ZoomType.TimeIn:
          timer += dt;
          break;

        case ZoomType.TimeOut:
          timer -= dt;
          break;
      }

      if (timer <= 0f)
      {
        timer = 0f;
        playing = false;
      }
      else if (timer >= curveNormalized.Duration)
      {
        timer = curveNormalized.Duration;
        playing = false;
      }

      position.z = cameraStartZ + curveNormalized.Evaluate(timer);
      targetCamera.position = position;
    }
    #endregion
  }

  public enum ZoomType
  {
    TimeIn,
    TimeOut,
    StepIn,
    StepOut
  }
}
