/*
 * Test pool that keeps InitializeObject instances in the inherited poolObjects list. Fill rebuilds
 * that list from existing children after CreateAndClear. Populate clones each entry of
 * objectsToClone Times rounds under this transform and initializes every clone, so Times must be
 * set before Populate.
 */
using UnityEngine;

namespace PelraRen.Pool.Test
{
    public class InitializeObjectPool : APool
    {
        public int Count { get => poolObjects.Count; }

        public int Times { set => times = value; }

        protected override void DeleteChildren()
        {
            // The true argument includes inactive children, so disabled pooled objects are
            // destroyed too, and DestroyImmediate removes them at once.
            InitializeObject[] children = GetComponentsInChildren<InitializeObject>(true);

            foreach (InitializeObject child in children)
            {
                DestroyImmediate(child.gameObject);
            }
        }

        public override void Fill()
        {
            CreateAndClear();

            InitializeObject[] items = GetComponentsInChildren<InitializeObject>(true);

            for (int i = 0; i < items.Length; i++)
            {
                poolObjects.Add(items[i]);
            }
        }

        public override void Populate()
        {
            for (int copy = 0; copy < times; copy++)
            {
                for (int i = 0; i < objectsToClone.Count; i++)
                {
                    string cloneName = objectsToClone[i].name;

                    // Stripping a trailing "(0)" stops suffixes from stacking: "Cube (0)" becomes
                    // "Cube", and copy 2 then gives "Cube (2)".
                    if (cloneName.EndsWith("(0)"))
                    {
                        cloneName = cloneName.Substring(0, cloneName.Length - 3).TrimEnd();
                    }

                    cloneName += " (" + copy + ")";

                    InitializeObject clone = Instantiate(objectsToClone[i].GetComponent<InitializeObject>(), transform);

                    clone.name = cloneName;
                    clone.Initialize();

                    poolObjects.Add(clone);
                }
            }
        }
    }
}
