namespace PelraRen.Interaction
{
    /// <summary>
    /// Something done with a strength, such as a hit of a given damage.
    /// </summary>
    public interface IAction
    {
        void Execute(float magnitude);
    }
}
