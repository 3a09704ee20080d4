/*
 * Keeps a list of components under one GameObject and hands them out in rotation. Populate clones
 * each template under the pool's transform and appends the clones. Fill instead rebuilds the list
 * from the components found on the children, and Clear empties the list and immediately destroys
 * the children. Awake resets the cursor so that the first Get returns slot 0, and it shuffles the
 * list when shuffleTimes is above zero. Put only moves an item back under the pool; it does not
 * add the item to the list.
 */
using System.Collections.Generic;
using UnityEngine;
using PelraRen.Utility;

namespace PelraRen.Pool
{
    /// <summary>
    /// Base implementation of the <see cref="IPool"/> interface.
    /// </summary>
    public partial class APool : MonoBehaviour, IPool
    {
        [SerializeField] protected List<Component> poolObjects = new List<Component>();
        [SerializeField] protected List<Component> objectsToClone = new List<Component>();
        [SerializeField] protected int times;
        [SerializeField] protected int shuffleTimes;

        protected int index;

        public APool()
        {
            // Populate makes one round of copies unless the serialized value says otherwise.
            times = 1;
        }

        protected virtual void Awake()
        {
            // Starts at -1 because Get increments before reading, so the first call returns slot
            // 0.
            index = -1;

            NoDebug.Assert(poolObjects.Count > 0, "Empty pool", this);
           
            if (shuffleTimes > 0)
            {
                ShuffleItems();
            }
        }

        private void ShuffleItems()
        {
            for (int j = 0; j < shuffleTimes; j++)
            {
                // Visits the slots in turn and wraps around; with 3 objects and shuffleTimes 5,
                // slots 0, 1, 2, 0 and 1 are each swapped with a random slot from 0 to 2.
                var slot = j % poolObjects.Count;
                var swapped = poolObjects[slot];
                var randomSlot = Random.Range(0, poolObjects.Count);
                poolObjects[slot] = poolObjects[randomSlot];
                poolObjects[randomSlot] = swapped;
            }
        }

        /// <inheritdoc />
        public virtual Component Get()
        {            
            index++;
            // With 4 objects, successive calls return slots 0, 1, 2, 3, 0 and so on; items are
            // never removed, so the same objects come back round.
            if(index >= poolObjects.Count)
            {
                index = 0;
            }

            return poolObjects[index];
        }

        /// <inheritdoc />
        public virtual Component Get(int index)
        {
            // Does not move the rotation cursor; for example, index 7 with 3 objects gives slot 1.
            int modIndex = index % poolObjects.Count;
            return poolObjects[modIndex];
        }

        /// <inheritdoc />
        public virtual void Put(Component item)
        {
            item.transform.SetParent(transform);
        }

        /// <inheritdoc />
        public virtual void Populate()
        {
            for (int i = 0; i < times; i++)
            {
                for (int j = 0; j < objectsToClone.Count; j++)
                {
                    // Clones are parented to the pool and appended after any existing entries;
                    // with times 2 and templates A and B, the list gains A, B, A, B.
                    poolObjects.Add(Instantiate(objectsToClone[j], transform));
                }
            }
        }

        protected void CreateAndClear()
        {
            if (poolObjects == null)
            {
                poolObjects = new List<Component>();
            }

            if (poolObjects.Count > 0)
            {
                poolObjects.Clear();
            }
        }

        protected virtual void DeleteChildren()
        {
            var children = GetComponentsInChildren<Component>(true);

            for (int i = 0; i < children.Length; i++)
            {
                // Skips the pool's own transform so its own GameObject is not destroyed, and what
                // went with an object already destroyed.
                if (children[i] != null && children[i].transform != transform)
                {
                    DestroyImmediate(children[i].gameObject);
                }
            }
        }

        /// <inheritdoc />
        public virtual void Clear()
        {
            CreateAndClear();

            // The list is emptied first so that it keeps no references to the objects destroyed
            // here.
            DeleteChildren();
        }

        /// <inheritdoc />
        public virtual void Fill()
        {
            CreateAndClear();
            // Collects every component found on the children, inactive ones included, but none of
            // the pool's own object.
            var children = GetComponentsInChildren<Component>(true);

            for (int i = 0; i < children.Length; i++)
            {
                if (children[i].transform != transform)
                {
                    // Adds every component on a child, its Transform included, so a child holding
                    // a Transform and one other component adds two entries.
                    poolObjects.Add(children[i]);
                }
            }
        }
    }
}
