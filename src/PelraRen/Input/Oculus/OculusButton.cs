/*
 * Adds nothing to the base button, so it reads through AButton.
 */
namespace PelraRen.Input.Oculus
{
	public class OculusButton : AButton
	{	
	}
}
