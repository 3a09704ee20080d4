using UnityEngine;

using PelraRen.Utility;

namespace PelraRen.Spawner
{
    public partial class ASpawner : MonoBehaviour, ISpawner
    {
        [SerializeField] protected Transform spawnedParentTo;

        /// <summary>
        /// Checks at startup that a parent for spawned objects is assigned, so the gap shows before
        /// any spawn.
        /// </summary>
        protected virtual void Awake()
        {
            NoDebug.Assert(spawnedParentTo != null, "missing spawn parent reference", this);
        }

        /// <summary>
        /// The base has nothing to spawn; subclasses place their items under spawnedParentTo.
        /// </summary>
        public virtual void Spawn(Vector3 offset)
        {
        }
    }
}
