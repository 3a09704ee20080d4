using UnityEngine;

namespace PelraRen.Pool.Test
{
    public class InitializeObjectPool : APool
    {
        public int Count { get => poolObjects.Count; }

        public int Times { set => times = value; }

        protected override void DeleteChildren()
        {
            InitializeObject[] c = GetComponentsInChildren<InitializeObject>(true);

            foreach (InitializeObject t in c)
            {
                DestroyImmediate(t.gameObject);
            }
        }

        /// <summary>
        /// Rebuilds the list from scratch, including inactive children, so the list matches the
        /// hierarchy.
        /// </summary>
        public override void Fill()
        {
            CreateAndClear();

            InitializeObject[] i = GetComponentsInChildren<InitializeObject>(true);

            for (int c = 0; c < i.Length; c++)
            {
                poolObjects.Add(i[c]);
            }
        }

        /// <summary>
        /// Adds times copies of every template; with one template and times 5 this yields the 5 the
        /// tester expects.
        /// </summary>
        public override void Populate()
        {
            for (int c = 0; c < times; c++)
            {
                for (int i = 0; i < objectsToClone.Count; i++)
                {
                    string n = objectsToClone[i].name;

                    // Strips a trailing "(0)" so a template named "Box (0)" becomes "Box (2)"
                    // rather than "Box (0) (2)".
                    if (n.EndsWith("(0)"))
                    {
                        n = n.Substring(0, n.Length - 3).TrimEnd();
                    }

                    n += " (" + c + ")";

                    // The template needs an InitializeObject component; otherwise GetComponent
                    // returns null and Instantiate fails.
                    InitializeObject s = Instantiate<InitializeObject>(objectsToClone[i].GetComponent<InitializeObject>(), transform);

                    s.name = n;
                    // Called right after creation so every pooled copy is initialized before it
                    // can be handed out.
                    s.Initialize();

                    poolObjects.Add(s);
                }
            }
        }
    }
}
