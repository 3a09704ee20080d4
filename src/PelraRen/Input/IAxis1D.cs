/*
 * Contract for a single-axis input, read as one float.
 */
namespace PelraRen.Input
{
    public interface IAxis1D
    {
        float Get();
    }
}
