/*
 * Keeps a game clock that stands still while paused: each Update sets Dt to the frame's delta time
 * and adds it to Time, or sets Dt to zero when paused.
 */
using UnityEngine;

namespace PelraRen.Manager {
  public class TimeManager : MonoBehaviour, IPlayable, IInitialize {
    [SerializeField]
    bool startPaused = true;
    private float deltaTime;
    public float Dt {
      get { return deltaTime; }
    }
    private float time;
    public float Time {
      get { return time; }
    }
    private bool pause;
    public bool isPause {
      get { return pause; }
    }

    void Awake() {
      Initialize();
    }

    private void Start() {
      // Initialize resets only the clock, so a restart keeps the play or pause state; Stop pauses
      // without resetting Time.
      pause = startPaused;
    }

    void Update() {
      if (pause) {
        deltaTime = 0;
        return;
      }
      deltaTime = UnityEngine.Time.deltaTime;
      time += deltaTime;
    }

    public void Initialize() {
      time = 0;
    }

    public void Play() {
      pause = false;
    }

    public void Pause() {
      pause = true;
    }

    public void Stop() {
      pause = true;
    }
  }
}
