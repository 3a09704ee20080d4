/*
 * Base projectile component holding an inspector-set damage value and a shared layer name, usable
 * as both a projectile and an action.
 */
namespace PelraRen.Weapon {
    using PelraRen.Interaction;
    using UnityEngine;

    public class AProjectile : MonoBehaviour, IProjectile, IAction {
        public static readonly string projectileLayer = "Projectile";

        [SerializeField]
        protected float damage;

        public virtual void Execute(float magnitude) {
            throw new System.NotImplementedException();
        }
    }
}
