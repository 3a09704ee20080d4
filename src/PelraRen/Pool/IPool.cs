using UnityEngine;

namespace PelraRen.Pool
{
    /// <summary>
    /// A set of components made once and handed out again and again.
    /// </summary>
    public interface IPool
    {
        /// <summary>
        /// The next item, round-robin.
        /// </summary>
        Component Get();

        /// <summary>
        /// The item at index, wrapped onto the pool's size.
        /// </summary>
        Component Get(int index);

        /// <summary>
        /// Takes an item back under the pool.
        /// </summary>
        void Put(Component item);

        /// <summary>
        /// Empties the list and destroys the pooled objects under the pool.
        /// </summary>
        void Clear();

        /// <summary>
        /// Rebuilds the list from the components found under the pool.
        /// </summary>
        void Fill();

        /// <summary>
        /// Adds times copies of every object to clone, made under the pool.
        /// </summary>
        void Populate();
    }
}
