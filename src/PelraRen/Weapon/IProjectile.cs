namespace PelraRen.Weapon {
    /// <summary>
    /// Marks what a weapon fires.
    /// </summary>
    public interface IProjectile {
    }
}
