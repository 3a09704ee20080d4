/*
 * Adds nothing to the base axes, so it reads through AAxis2D.
 */
namespace PelraRen.Input.SteamVR
{	
	public class SteamVR2DAxis : AAxis2D
	{	
	}
}
