/*
 * Pool of Initializable components kept as children of this object: Populate clones templates,
 * Fill gathers existing children, and Put reparents a returned item here and calls Initialize on
 * it.
 */
using UnityEngine;
using PelraRen.Pool;

namespace PelraRen.Spawner.Test
{
    public class InitializablePool: APool
    {
		public override void Put (Component item)
		{
			item.transform.SetParent (transform);
			((Initializable)item).Initialize ();
		}

		protected override void DeleteChildren()
		{
			// Passing true includes inactive children.
			foreach (var child in GetComponentsInChildren<Initializable>(true)) {
				DestroyImmediate (child.gameObject);
			}
		}

		public override void Fill()
		{
			CreateAndClear ();

			var initialElementsFound = GetComponentsInChildren<Initializable>(true);
			for (int i = 0; i < initialElementsFound.Length; i++) {
				poolObjects.Add (initialElementsFound [i]);
			}
		}

		public override void Populate () {
			// Makes times × objectsToClone.Count instances.
			for (int i = 0; i < times; i++) {
				for (int j = 0; j < objectsToClone.Count; j++) {
					string name = objectsToClone [j].name;
					if (name.EndsWith ("(0)")) {
						// "Coin (0)" in round 2 becomes "Coin (2)", not "Coin (0) (2)".
						name = name.Substring (0, name.Length - 3).TrimEnd ();
					}

					name += $" ({i})";

					var instance = Instantiate (objectsToClone [j].GetComponent<Initializable>(), transform);
					instance.name = name;

					instance.Setup ();

					poolObjects.Add (instance);
				}
			}
		}
    }
}
