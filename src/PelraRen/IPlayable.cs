namespace PelraRen
{
    /// <summary>
    /// Something that runs over time and can be started, paused and stopped.
    /// </summary>
    public interface IPlayable
    {
        void Play();
        void Pause();
        void Stop();
    }
}
