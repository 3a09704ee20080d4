using UnityEngine;
using PelraRen.Ux;
using PelraRen.Utility;
using UnityEngine.Video;
using TMPro;
using UnityEngine.UI;

namespace PelraRen.Template
{
	/// <summary>
	/// The numbers set the real run order; GameManager at -90 runs before Fast (-50) even though it
	/// is listed after Default.
	/// </summary>
	public enum ExecutionOrder
	{
		// Critical before anything else
		Fastest = -100,
		Fast = -50,
		
		// Normal
		Default = 0,
		
		// Manager script execution
		GameManager = -90,

		// Slow
		Late = 50,
		Latest = 100,
	}
}
