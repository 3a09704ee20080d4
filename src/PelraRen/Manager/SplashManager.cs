/*
 * Shows an intro video the first time, tracked by the VideoIntro preference, and a logo canvas on
 * later runs, then hides both and raises IsEnded. Initialize picks the path. The PlayVideo
 * coroutine prepares and starts the video and then marks it shown. Update waits for playback to
 * stop and for the logo timer to run out.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Video;
using PelraRen.Utility;

namespace PelraRen.Manager {
  public class SplashManager : MonoBehaviour, IInitialize {
    [SerializeField]
    private GameObject canvas;
    [SerializeField]
    private GameObject video;
    [SerializeField]
    private VideoPlayer videoPlayer;
    [SerializeField]
    private AudioSource audioSource;
    [SerializeField]
    private AudioListener audioListener;
    [SerializeField]
    private float maxWaitLogo;
    private float logoTimer;
    private bool alreadyShown;
    private bool ended;

    public bool IsEnded {
      get {
        return ended;
      }
    }

    private void Awake() {
      NoDebug.Assert(canvas != null, "Missing canvas reference");
      NoDebug.Assert(video != null, "Missing video reference");
      NoDebug.Assert(audioListener != null, "Missing audio listener reference");
      NoDebug.Assert(videoPlayer != null, "Missing video player reference");
      Initialize();
    }

    private void HideAll() {
      canvas.SetActive(false);
      video.SetActive(false);
      audioListener.enabled = false;
    }

    public void Initialize() {
      // A stored value of 1 means the video was already shown; any other value takes the video
      // path.
      alreadyShown = PrefsUtility.GetInt(BasePref.VideoIntro.ToString()) == 1;
      ended = false;

      HideAll();
      if (alreadyShown) {        
        logoTimer = maxWaitLogo;
        canvas.SetActive(true);
      }
      else {
        StartCoroutine(PlayVideo());
      }
    }

    private void Update() {
      if (!alreadyShown) {
        return;
      }
      if (videoPlayer.isPlaying) {
        return;
      }
      // The timer is only set in Initialize, so on the video path it keeps its earlier value, zero
      // on a new component, and the end follows as soon as playback stops.
      if (logoTimer > 0) {
        logoTimer -= Time.deltaTime;
        return;
      }
      ended = true;
      HideAll();
    }

    private IEnumerator PlayVideo() {
      video.SetActive(true);
      videoPlayer.playOnAwake = false;
      audioSource.playOnAwake = false;
      yield return new WaitForEndOfFrame();
      videoPlayer.Prepare();
      audioListener.enabled = true;
      
      yield return new WaitForEndOfFrame();

      // Polls once per frame until Prepare finishes, so Play is only called on a prepared player.
      while (!videoPlayer.isPrepared) {
        yield return new WaitForEndOfFrame();
      }
      if (videoPlayer.targetCamera == null) {
        videoPlayer.targetCamera = Camera.main;
      }
      yield return new WaitForEndOfFrame();
      videoPlayer.Play();

      yield return new WaitForEndOfFrame();
      PrefsUtility.SetInt(BasePref.VideoIntro.ToString(), 1);
      alreadyShown = true;
    }
  }
}
