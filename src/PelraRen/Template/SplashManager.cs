/*
 * Runs a splash sequence: on a first launch it plays a video and then shows a logo canvas, and on
 * later launches it goes straight to the logo. A stored pref records that the video was played.
 * The PlayVideo coroutine prepares and starts the video and only then sets alreadyShown, which is
 * what lets Update proceed. Update swaps the video for the logo when playback stops, then counts
 * the logo timer down or cuts it short on any key, and finally hides everything and sets IsEnded.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Video;
using PelraRen.Utility;

namespace PelraRen.Template
{
	[DefaultExecutionOrder((int)ExecutionOrder.Fast)]
	public class SplashManager : MonoBehaviour, IInitialize
	{
		public static SplashManager instance;

		[Tooltip("Logo canvas gameobject")]
		[SerializeField] private GameObject canvas;
		
		[Tooltip("Video splash gameobject")]
		[SerializeField] private GameObject video;
		[SerializeField] private VideoPlayer videoPlayer;
		[SerializeField] private AudioSource audioSource;
		
		[Tooltip("Main camera audio listener")]
		[SerializeField] private AudioListener audioListener;

		/// <summary>
		/// Seconds the logo stays visible, counted down in Update by frame time.
		/// </summary>
		[SerializeField] private float maxWaitLogo;

		private float logoTimer;

		private bool alreadyShown;
		private bool ended;

		public bool IsEnded
		{
			get { return this.ended; }
		}

		private void Awake()
		{
			if (instance == null)
			{
				instance = this;
			}
			else
			{
				// Only this component is removed, and the duplicate stops there.
				DestroyImmediate(this);
				return;
			}

			NoDebug.Assert(this.canvas != null, "Missing canvas reference");
			NoDebug.Assert(this.video != null, "Missing video reference");
			NoDebug.Assert(this.videoPlayer != null, "Missing video player reference");
			NoDebug.Assert(this.audioSource != null, "Missing audio source reference");
			NoDebug.Assert(this.audioListener != null, "Missing audio listener reference");

			Initialize();
		}

		private void HideAll()
		{
			this.canvas.SetActive(false);
			this.video.SetActive(false);
			this.audioListener.enabled = false;
		}

		public void Initialize()
		{
			// A stored 1 means the video played in an earlier run; PlayVideo writes it only after
			// Play has been called.
			this.alreadyShown = PrefsUtility.GetInt(BasePref.ShowSplash.ToString()) == 1;
			this.ended = false;

			HideAll();

			if (this.alreadyShown)
			{
				this.audioListener.enabled = true;
				this.logoTimer = this.maxWaitLogo;
				this.canvas.SetActive(true);
			}
			else
			{
				StartCoroutine(PlayVideo());
			}
		}

		private void Update()
		{
			// The video is still being prepared
			if (this.alreadyShown == false) return;

			// No action required while the video is still playing
			if (this.videoPlayer.isPlaying) return;

			// The video has ended
			if (this.video.activeSelf)
			{
				// This is executed the first time the video ends playing
				this.logoTimer = this.maxWaitLogo;
				this.video.SetActive(false);
				this.canvas.SetActive(true);
			}
			else
			{
				// Wait until any key is pressed or until the timer has completed
				if (UnityEngine.Input.anyKeyDown)
				{
					// Zeroing the timer lets the next frame take the timer-completed branch, so a
					// key press ends the splash one frame later.
					logoTimer = 0f;
				}
				else
				{
					// The timer has completed
					if (this.logoTimer <= 0f)
					{
						this.ended = true;
						HideAll();
					}
					else
					{
						this.logoTimer -= Time.deltaTime;
					}
				}
			}
		}

		private IEnumerator PlayVideo()
		{
			this.video.SetActive(true);

			this.videoPlayer.playOnAwake = false;
			this.audioSource.playOnAwake = false;
			yield return new WaitForEndOfFrame();

			this.videoPlayer.Prepare();
			this.audioListener.enabled = true;
			yield return new WaitForEndOfFrame();

			// Polls once per frame until preparation completes, so Play is called only on a
			// prepared player.
			while (videoPlayer.isPrepared == false)
			{
				yield return new WaitForEndOfFrame();
			}

			// Target camera must be the game side camera
			if (this.videoPlayer.targetCamera == null)
			{
				this.videoPlayer.targetCamera = Camera.main;
			}
			yield return new WaitForEndOfFrame();

			this.videoPlayer.Play();
			yield return new WaitForEndOfFrame();

			// alreadyShown is set only after Play, so Update's isPlaying check sees a running
			// video instead of treating it as already ended.
			PrefsUtility.SetInt(BasePref.ShowSplash.ToString(), 1);
			this.alreadyShown = true;
		}
	}
}
