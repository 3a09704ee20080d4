namespace PelraRen.Weapon {
    using UnityEngine;
    using PelraRen.Utility;

    /// <summary>
    /// Bullet that moves itself along its forward axis each frame, with no physics forces.
    /// </summary>
    public class KinematicBullet : AProjectile {
        [SerializeField]
        protected GameObject graphic;
        [SerializeField]
        protected GameObject physic;
        [SerializeField]
        protected float speed;

        protected virtual void Awake() {
            NoDebug.Assert(graphic != null, "Missing graphic gameobject reference", this);
            NoDebug.Assert(physic != null, "Missing physic gameobject reference", this);
        }

        /// <summary>
        /// Shows the graphic and turns the physics back on, ready to fly again.
        /// </summary>
        public virtual void Initialize() {
            graphic.SetActive(true);
            physic.SetActive(true);
        }

        protected virtual void Update() {
            transform.position += transform.forward * speed * Time.deltaTime;
        }

        protected virtual void OnTriggerEnter(Collider other) {
        }
    }
}
