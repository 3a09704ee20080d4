/*
 * Lists the firing modes: one shot, a burst, or continuous fire.
 */
namespace PelraRen.Weapon {
    public enum FireRateType {
        Single,
        Burst,
        Continuos
    }
}
