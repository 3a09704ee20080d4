/*
 * Base weapon component exposing a parent transform for spawned projectiles and an overridable
 * fire check.
 */
namespace PelraRen.Weapon {
    using UnityEngine;

    public class AWeapon : MonoBehaviour, IWeapon {
        public Transform spawnedProjectileParent;

        public virtual void Fire(int owner) {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Here firing is always allowed; overrides can restrict it.
        /// </summary>
        protected virtual bool CanFire() {
            return true;
        }
    }
}
