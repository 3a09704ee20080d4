/*
 * Minimal firing contract, with the owner passed as an integer.
 */
namespace PelraRen.Weapon {
    public interface IWeapon {
        void Fire(int owner);
    }
}
