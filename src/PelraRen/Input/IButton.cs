/*
 * Contract for a button queried for its press, held and release states.
 */
namespace PelraRen.Input
{
    public interface IButton
    {
        bool GetDown();
        bool Get();
        bool GetUp();
    }
}
