/*
 * Polls three serialized buttons each frame and runs at most one of quit, clear-and-restart or
 * pause toggle, checked in that order. Subclasses can override any of these steps.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using PelraRen.Input;

namespace PelraRen.Template
{
	[DefaultExecutionOrder((int)ExecutionOrder.GameManager)]
	public class GameManagerExtension : MonoBehaviour
	{
		[SerializeField] protected AButton quit;
		[SerializeField] protected AButton clear;
		[SerializeField] protected AButton pause;

		protected virtual void Update()
		{
			if (quit.GetDown())
			{
				Quit();
				return;
			}

			if (clear.GetDown())
			{
				Clear();
				return;
			}

			if (pause.GetDown())
			{
				Pause();
				return;
			}
		}

		protected virtual void Quit()
		{
			Application.Quit();
		}

		protected virtual void Clear()
		{
			// Time scale is global and survives a scene load, so it is reset first; otherwise a
			// paused game would reload frozen.
			Time.timeScale = 1f;
			PlayerPrefs.DeleteAll();
			SceneManager.LoadScene(0);
		}

		protected virtual void Pause()
		{
			if (Time.timeScale == 0f)
			{
				Time.timeScale = 1.0f;
				return;
			}

			Time.timeScale = 0.0f;
		}
	}
}
