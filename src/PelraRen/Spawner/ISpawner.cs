using UnityEngine;

namespace PelraRen.Spawner
{
    public interface ISpawner
    {
        /// <summary>
        /// Places an item, offset from where the spawner would put it.
        /// </summary>
        void Spawn(Vector3 offset);
    }
}
