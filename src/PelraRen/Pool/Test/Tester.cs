/*
 * Runtime check of InitializeObjectPool: Awake asserts both inspector references, then Start
 * clears the pool, populates five rounds, and checks the count and that a fetched object was
 * initialized.
 */
using UnityEngine;
using PelraRen;
using PelraRen.Utility;

namespace PelraRen.Pool.Test
{
    public class Tester : MonoBehaviour
    {
        public InitializeObject initializeObjectToClone;
        public InitializeObjectPool initializeObjectPool;

        void Awake()
        {
            NoDebug.Assert(initializeObjectToClone != null, "Missing initialize object to clone", this);
            NoDebug.Assert(initializeObjectPool != null, "Missing initialize object pool to test", this);

            Debug.LogWarning("Debug mode deactivated; Automated test can not be observed!");
        }

        void Start()
        {
            initializeObjectPool.Clear();

            NoDebug.Assert(
                initializeObjectPool.Count == 0,
                "After clear was expected empty pool, instead contains: " +
                initializeObjectPool.Count + " items",
                this
            );

            initializeObjectPool.Times = 5;
            initializeObjectPool.Populate();

            // Populate adds Times multiplied by the number of clone sources, so 5 holds only when
            // objectsToClone has exactly one entry.
            NoDebug.Assert(
                initializeObjectPool.Count == 5,
                "After populate was expected a pool with 5 elements, instead contains: " +
                initializeObjectPool.Count + " items",
                this
            );

            // Populate calls Initialize on each clone, so a non-empty Description shows that step
            // ran; the as cast gives null if Get returns another type.
            NoDebug.Assert(
                (initializeObjectPool.Get() as InitializeObject).Description != "",
                "After populate was expected an initalize object with description, instead it is empty",
                this
            );
        }
    }
}
