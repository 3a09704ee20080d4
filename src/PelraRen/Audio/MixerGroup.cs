namespace PelraRen.Audio
{
    /// <summary>
    /// Mixer groups; each name is also the name of the group's exposed volume parameter.
    /// </summary>
    public enum MixerGroup
    {
        Master,
        Music,
        Sfx
    }
}
