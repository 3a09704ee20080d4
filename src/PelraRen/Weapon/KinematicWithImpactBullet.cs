/*
 * Extends the kinematic bullet so that touching any trigger swaps its graphic and physics objects
 * for an impact animation. While the impact object is active, the bullet's normal update is
 * skipped. After the animation's length has elapsed, the coroutine calls Initialize, which hides
 * the impact again.
 */
namespace PelraRen.Weapon {
    using UnityEngine;
    using PelraRen.Utility;
    using System.Collections;

    public class KinematicWithImpactBullet : KinematicBullet {
        [SerializeField]
        protected GameObject impact;

        float impactDuration;
        float timer;

        protected override void Awake() {
            base.Awake();

            NoDebug.Assert(impact != null, "Missing impact gameobject referece", this);

            // The duration is read once here, so the impact object needs an Animator component.
            impactDuration = impact.GetComponent<Animator>().Duration(0);

            // This runs after the impact duration is known and hides the impact before the first
            // frame.
            Initialize();
        }

        public override void Initialize() {
            base.Initialize();
            impact.SetActive(false);
        }

        protected override void Update() {
            if (timer > 0) {
                timer -= Time.deltaTime;
                return;
            }

            // While the impact plays, the base movement is skipped so the bullet stays where it
            // hit.
            if (impact.activeSelf) {
                return;
            }


            base.Update();
        }

        void Impact() {
            StartCoroutine(ImpactCoroutine());
        }

        protected virtual IEnumerator ImpactCoroutine() {
            graphic.SetActive(false);
            physic.SetActive(false);

            impact.SetActive(true);
            yield return new WaitForSeconds(impactDuration);

            // The impact has played: hide it and make the bullet ready to fly again.
            Initialize();
        }

        /// <summary>
        /// Any trigger contact starts the impact, whatever the other collider is.
        /// </summary>
        protected override void OnTriggerEnter(Collider other) {
            Impact();
        }
    }
}
