/*
 * While the menu is in Submit, forwards one shared menu input per frame to the keyboard: a
 * horizontal move, else a vertical move, else a click.
 */
using UnityEngine;
using PelraRen.Ux;

namespace PelraRen.Template
{
	public class SubmitScreen : AUI
	{
		[SerializeField] public VirtualKeyboard virtualKeyboard;

		void Update()
		{
			if (MenuManager.instance.MenuState != MenuState.Submit) return;

			int dirX = (int)MenuManager.instance.horizontal.GetDown();
			int dirY = (int)MenuManager.instance.vertical.GetDown();

			if (dirX != 0)
			{
				this.virtualKeyboard.MoveHorizontal(dirX);
				return;
			}
			
			if (dirY != 0)
			{
				// Keyboard rows are numbered from the top, so the vertical axis sign is flipped.
				this.virtualKeyboard.MoveVertical(-dirY);
				return;
			}
			
			if (MenuManager.instance.startButton.GetDown())
			{
				this.virtualKeyboard.Click();
				return;
			}
		}
	}
}
