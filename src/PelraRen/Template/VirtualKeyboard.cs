/*
 * An on-screen keyboard for entering a nickname of up to three characters under a countdown. On
 * Awake, Create destroys all children, clones one button per configured KeyCode plus a gun sight,
 * collects the buttons and anchors them into an equal-size, row-major grid. Externally driven Move
 * and Click calls move the selected cell and the gun sight, and clicks append to or trim the
 * nickname. Submit runs from the End key or when the timer runs out.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using PelraRen.Manager;

namespace PelraRen.Template
{
	public partial class VirtualKeyboard : MonoBehaviour
	{
		/// <summary>
		/// Buttons per row; every grid calculation divides by it, so it must be positive.
		/// </summary>
		[SerializeField] private int columnNumber = 7;

		[SerializeField] private int countdown = 30;
		[SerializeField] private string countdownTextFormat = "00";

		[SerializeField] private TextMeshProUGUI nickname;
		[SerializeField] private TextMeshProUGUI score;
		[SerializeField] private TextMeshProUGUI seconds;

		[SerializeField] private UIButton uiButtonToClone;
		[SerializeField] private RectTransform gunSightToClone;

		[SerializeField] private List<KeyCode> buttonKeyCodes;

		private RectTransform gunsight;
		private List<UIButton> buttons;

		private int actualColumn;
		private int actualRow;

		private float timer;

		public string NickName
		{
			get => nickname.text;
			private set => nickname.text = value;
		}

		public string Score
		{
			get => score.text;
			set => score.text = value;
		}

		private void Awake()
		{
			Create();
		}

		private void Start()
		{
			nickname.text = "";

			seconds.text = countdown.ToString(countdownTextFormat);
			timer = countdown;
		}

		private void Update()
		{
			if (timer < 0)
				Submit();
			else
			{
				timer -= Time.deltaTime;
				// Adding 0.99 before truncating rounds the display up, e.g. 29.3 seconds left
				// shows 30 and 0.2 shows 1.
				seconds.text = ((int)(timer + 0.99f)).ToString(countdownTextFormat);
			}
		}

		public void MoveHorizontal(float direction)
		{
			// Wraps around the row: with 7 columns, moving right from column 6 gives 0 and moving
			// left from 0 gives 6.
			actualColumn += (int) direction;

			if (actualColumn > columnNumber - 1)
			{
				actualColumn = 0;
			}

			if (actualColumn < 0)
			{
				actualColumn = columnNumber - 1;
			}

			UpdateGunSight(actualColumn, this.actualRow);
		}

		public void MoveVertical(float direction)
		{
			actualRow += (int) direction;

			// With 26 buttons and 7 columns, 26 / 7 = 3, so rows 0 to 3 exist and row 4 wraps to
			// 0. With 21 buttons the next check also wraps row 3, because 7 * 3 = 21 leaves no
			// partial row.
			if (actualRow > buttons.Count / columnNumber)
			{
				actualRow = 0;
			}

			if (actualRow == buttons.Count / columnNumber
			    && columnNumber * actualRow == buttons.Count)
			{
				actualRow = 0;
			}

			if (actualRow < 0)
			{
				// Moving up from row 0 lands on row Count / columnNumber - 1, which is row 2 for
				// 26 buttons in 7 columns.
				actualRow = buttons.Count / columnNumber - 1;
			}

			UpdateGunSight(actualColumn, this.actualRow);
		}

		public void Click()
		{
			// Row-major index that matches ArrangeButtons; on a partial last row, a column with no
			// button has nothing to press.
			int index = actualRow * columnNumber + actualColumn;
			if (index >= buttons.Count)
				return;

			UIButton button = buttons[index];
			Click(button.keyCode);
		}

		public void Click(KeyCode keyCode)
		{
			switch (keyCode)
			{
				case KeyCode.Period:
					if (nickname.text.Length < 3)
						nickname.text += ".";
					break;
				case KeyCode.Exclaim:
					if (nickname.text.Length < 3)
						nickname.text += "!";
					break;
				case KeyCode.Question:
					if (nickname.text.Length < 3)
						nickname.text += "?";
					break;
				case KeyCode.Space:
					if (nickname.text.Length < 3)
						nickname.text += " ";
					break;
				case KeyCode.Backspace:
					if (nickname.text.Length > 0)
						nickname.text = nickname.text.Remove(nickname.text.Length - 1);
					break;
				case KeyCode.End:
					Submit();
					break;
				case KeyCode.None:
					break;
				default:
					if (nickname.text.Length < 3)
					{
						string code = keyCode.ToString();
						if (code.Contains("Alpha"))
							code = code[5].ToString();
						if(code.Contains("Keypad"))
							code = code[6].ToString();
						
						nickname.text += code;
					}

					break;
			}

			// After three characters the cursor jumps to the last column of row Count /
			// columnNumber - 1, e.g. index 2 * 7 + 6 = 20 for 26 buttons.
			if (nickname.text.Length >= 3)
			{
				actualColumn = columnNumber - 1;
				actualRow = buttons.Count / columnNumber - 1;

				UpdateGunSight(actualColumn, actualRow);
			}
		}

		/// <summary>
		/// Hands the nickname and score to the scoreboard and shows the high scores.
		/// </summary>
		public void Submit()
		{
			ScoreboardEntry entry;
			entry.name = NickName;
			// int.Parse throws unless the score text is a plain integer, so Score must hold digits
			// before Submit runs.
			entry.score = int.Parse(Score);

			ScoreboardManager.instance.AddScore(entry);
			MenuManager.instance.Activate(MenuState.HighScore);
		}

		private Vector2 MinAnchor(int column, int row)
		{
			Vector2 min = Vector2.zero;

			// A partial last row counts as a row, e.g. 26 buttons in 7 columns gives 4 rows, each
			// a quarter of the height.
			int maxRow = buttons.Count / columnNumber;
			if (buttons.Count % columnNumber != 0)
				maxRow++;

			float commonX = column * (1f / columnNumber);
			// Rows count from the top while anchor y grows upward, so with 4 rows, row 0 spans y
			// 0.75 to 1.
			float commonY = (maxRow - row - 1) * (1f / maxRow);

			if (commonX < 0)
				commonX = 0;
			if (commonY < 0)
				commonY = 0;

			min.x = commonX;
			min.y = commonY;

			return min;
		}

		private Vector2 MaxAnchor(int column, int row)
		{
			Vector2 max = Vector2.zero;

			int maxRow = buttons.Count / columnNumber;
			if (buttons.Count % columnNumber != 0)
				maxRow++;

			float commonX = (column + 1) * (1f / columnNumber);
			float commonY = (maxRow - row) * (1f / maxRow);

			if (commonX > 1)
				commonX = 1;
			if (commonY > 1)
				commonY = 1;

			max.x = commonX;
			max.y = commonY;

			return max;
		}

		public void UpdateGunSight(int column, int row)
		{
			gunsight.anchorMin = MinAnchor(column, row);
			gunsight.anchorMax = MaxAnchor(column, row);
		}

		[ContextMenu("Create")]
		private void Create()
		{
			List<Transform> children = new List<Transform>();

			foreach (Transform child in this.transform)
			{
				children.Add(child);
			}

			for (int i = 0; i < children.Count; i++)
			{
				// DestroyImmediate removes the old children at once, so FillList below cannot pick
				// up stale buttons in the same frame.
				DestroyImmediate(children[i].gameObject);
			}

			for (int i = 0; i < buttonKeyCodes.Count; i++)
			{
				UIButton uiButton = Instantiate(uiButtonToClone, this.transform);
				
				uiButton.name = uiButtonToClone.name + " (" + buttonKeyCodes[i] + ")";
				uiButton.keyCode = buttonKeyCodes[i];
			}

			gunsight = Instantiate(gunSightToClone, this.transform);

			FillList();
			ArrangeButtons();
		}

		private void FillList()
		{
			if (buttons == null)
				buttons = new List<UIButton>();

			if (buttons.Count > 0)
				buttons.Clear();

			// Inactive children are included. Buttons come back in the order they were cloned, so
			// list index i matches buttonKeyCodes[i].
			UIButton[] items = GetComponentsInChildren<UIButton>(true);
			for (int i = 0; i < items.Length; i++)
			{
				buttons.Add(items[i]);
			}
		}

		private void ArrangeButtons()
		{
			// FillList must run first, because the anchor math reads buttons.Count.
			UpdateGunSight(0, 0);

			for (int i = 0; i < buttons.Count; i++)
			{
				int column = i % columnNumber;
				int row = i / columnNumber;
				
				RectTransform rt = (RectTransform) buttons[i].transform;
				
				rt.anchorMin = MinAnchor(column, row);
				rt.anchorMax = MaxAnchor(column, row);

				buttons[i].SetUp();
			}
		}
	}
}
