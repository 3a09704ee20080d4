/*
 * Adds nothing to the base axis, so it reads through AAxis1D.
 */
namespace PelraRen.Input.SteamVR
{	
	public class SteamVR1DAxis : AAxis1D
	{	
	}
}
