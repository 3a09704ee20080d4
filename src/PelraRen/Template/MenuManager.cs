/*
 * Keeps a single menu state and shows the one UI panel that matches it. Activate stores the state,
 * turns the menu input objects off during GameRun and on otherwise, hides every panel, then shows
 * the panel for the new state; None shows nothing. The first instance becomes the static instance
 * that other screens read for the current state and the shared input buttons, and Awake starts it
 * in None.
 */
using System;
using UnityEngine;
using PelraRen.Ux;
using PelraRen.Input;

namespace PelraRen.Template
{
	public enum MenuState { None = 0, Title, Options, Credits, GameRun, Pause, GameWin, GameOver, Continue, Submit, HighScore, Instructions }

	public class MenuManager : MonoBehaviour, IInitialize
	{
		public static MenuManager instance;

		[Header("UIs")]
		public AUI titleUi;
		public AUI optionsUi;
		public AUI creditsUi;
		[Tooltip("HUD")] public AUI gameRunUi;
		public AUI pauseUi;
		public AUI gameWinUi;
		public AUI gameOverUi;
		public AUI continueUi;
		public AUI submitUi;
		public AUI highscoreUi;
		public AUI instructionsUi;

		/// <summary>
		/// This Title default is replaced by None as soon as Awake calls Initialize.
		/// </summary>
		private MenuState menuState = MenuState.Title;
		[Header("Inputs")]
		public AButton startButton;
		public AButton coinButton;
		public Axis1DButton horizontal;
		public Axis1DButton vertical;

		private void Awake()
		{
			if (MenuManager.instance == null)
			{
				MenuManager.instance = this;
			}
			else
			{
				// A second manager removes only its own component and skips Initialize, so the
				// first instance keeps control.
				DestroyImmediate(this);
				return;
			}

			Initialize();
		}

		public MenuState MenuState
		{
			get { return this.menuState; }
			protected set { this.menuState = value; }
		}

		public void Initialize()
		{
			this.Activate(MenuState.None);
		}

		public void Activate(MenuState target)
		{
			this.menuState = target;

			// ActivateInputs reads the field assigned above, so the state must be stored before
			// this call.
			ActivateInputs();
			HideAll();

			switch (this.menuState)
			{
				// None and any value outside the enum land here, leaving every panel hidden.
				default: return;

				case MenuState.Title:
					this.titleUi.Show(true);
					return;
				case MenuState.Options:
					this.optionsUi.Show(true);
					return;
				case MenuState.Credits:
					this.creditsUi.Show(true);
					return;
				case MenuState.GameRun: // This is the state we use when playing
					this.gameRunUi.Show(true);
					return;
				case MenuState.Pause:
					this.pauseUi.Show(true);
					return;
				case MenuState.GameWin:
					this.gameWinUi.Show(true);
					return;
				case MenuState.GameOver:
					this.gameOverUi.Show(true);
					return;
				case MenuState.Continue:
					this.continueUi.Show(true);
					return;
				case MenuState.Submit:
					this.submitUi.Show(true);
					return;
				case MenuState.HighScore:
					this.highscoreUi.Show(true);
					return;
				case MenuState.Instructions:
					this.instructionsUi.Show(true);
					return;
			}
		}

		private void ActivateInputs()
		{
			bool shouldActivate = true;
			switch (menuState)
			{
				case MenuState.GameRun:
					shouldActivate = false;
					break;
				default:
					shouldActivate = true;
					break;
			}

			this.startButton.gameObject.SetActive(shouldActivate);
			this.coinButton.gameObject.SetActive(shouldActivate);
			this.horizontal.gameObject.SetActive(shouldActivate);
			this.vertical.gameObject.SetActive(shouldActivate);
		}

		private void HideAll()
		{
			this.titleUi.Show(false);
			this.optionsUi.Show(false);
			this.creditsUi.Show(false);
			this.gameRunUi.Show(false);
			this.pauseUi.Show(false);
			this.gameWinUi.Show(false);
			this.gameOverUi.Show(false);
			this.continueUi.Show(false);
			this.submitUi.Show(false);
			this.highscoreUi.Show(false);
			this.instructionsUi.Show(false);
		}

		[ContextMenu("Cycle")]
		private void Cycle()
		{
			// From Instructions (11) the index becomes 12, which equals the 12 enum values, so it
			// wraps to 1 (Title) and None is skipped.
			int index = (int)this.menuState;
			index++;

			if (index >= Enum.GetValues(typeof(MenuState)).Length)
			{
				index = 1;
			}

			this.Activate((MenuState)index);
		}
	}
}
