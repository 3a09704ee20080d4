/*
 * Names three button phases: click, hold and release.
 */
namespace PelraRen.Input
{
    public enum ButtonType
    {
        Click,
        Hold,
        Release
    }
}
