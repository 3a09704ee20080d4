/*
 * Sets a key's label from its KeyCode: a few special keys get fixed short labels, and the rest use
 * the enum name.
 */
using TMPro;
using UnityEngine;

namespace PelraRen.Template
{
	public class UIButton : MonoBehaviour
	{
		[SerializeField] private TextMeshProUGUI buttonText;
		[HideInInspector] public KeyCode keyCode;

		public void SetUp()
		{
			switch (keyCode)
			{
				case KeyCode.None:
					buttonText.text = "";
					break;
				case KeyCode.Space:
					buttonText.text = "SPC";
					break;
				case KeyCode.Backspace:
					buttonText.text = "RUB";
					break;
				case KeyCode.End:
					buttonText.text = "END";
					break;
				case KeyCode.Period:
					buttonText.text = ".";
					break;
				case KeyCode.Exclaim:
					buttonText.text = "!";
					break;
				case KeyCode.Question:
					buttonText.text = "?";
					break;
				default:
					// Digit key names are cut to one character, e.g. Alpha7 gives "7" from index 5
					// and Keypad3 gives "3" from index 6.
					string code = keyCode.ToString();
					if (code.Contains("Alpha"))
						code = code[5].ToString();
					if(code.Contains("Keypad"))
						code = code[6].ToString();
					buttonText.text = code;
					break;
			}
		}
	}
}
