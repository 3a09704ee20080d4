namespace PelraRen
{
    /// <summary>
    /// Puts a component in its starting state; may run again to start over.
    /// </summary>
    public interface IInitialize
    {
        void Initialize();
    }
}
