/*
 * Adds nothing to the base axes, so it reads through AAxis2D.
 */
namespace PelraRen.Input.Oculus
{	
	public class Oculus2DAxis : AAxis2D
	{	
	}
}
