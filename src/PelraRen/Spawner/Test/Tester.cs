/*
 * Scene test run once at Start: it spawns through both spawners and asserts parenting, local
 * offsets, spawn count and that volume spawns fall inside the corner bounds. Results are reported
 * through NoDebug.Assert calls.
 */
using UnityEngine;
using PelraRen.Utility;

namespace PelraRen.Spawner.Test
{
    public class Tester : MonoBehaviour
    {
		[SerializeField] InitializableSpawner initializableSpawner;
		[SerializeField] InitializableVolumeSpawner initializableVolumeSpawner;
		[SerializeField] Transform spawnedParentTransformUp;
		[SerializeField] Transform spawnedParentTransformZero;

		void Awake () {
			NoDebug.Assert (initializableSpawner != null, "Missing initializable spawner reference", this);
			// Parent transforms are not checked, and a missing one throws in the tests.
			NoDebug.Assert (initializableVolumeSpawner != null, "Missing initializable spawner reference", this);

			Debug.LogWarning ("Debug mode deactivated; Automated test can not be observed!");
		}

		void Start()
		{
			InitializableSpawnerTest ();
			VolumeSpawnerTest ();
		}

		void InitializableSpawnerTest()
		{
			Initializable item;

			var appliedOffset = Vector3.zero;
			initializableSpawner.Spawn (appliedOffset);
			// Passes only if the spawner's spawnedParentTo is spawnedParentTransformUp; the item
			// is put back afterwards so the next lookup finds the new spawn.
			item = spawnedParentTransformUp.GetComponentInChildren<Initializable> ();
			NoDebug.Assert (item != null, "Spawned object is not right parented");
			NoDebug.Assert (item.transform.localPosition.Equals (appliedOffset), "Spawned object has local position: " + item.transform.localPosition + " instead of: " + appliedOffset);
			initializableSpawner.itemsPool.Put (item);

			// Vector3.left * 3 is (-3, 0, 0).
			appliedOffset = Vector3.left * 3;
			initializableSpawner.Spawn (appliedOffset);
			item = spawnedParentTransformUp.GetComponentInChildren<Initializable> ();
			NoDebug.Assert (item != null, "Spawned object is not right parented");
			NoDebug.Assert (item.transform.localPosition.Equals (appliedOffset), "Spawned object has local position: " + item.transform.localPosition + " instead of: " + appliedOffset);
			initializableSpawner.itemsPool.Put (item);

			// Count includes every Spawn since Awake, so this expects these two calls to be the
			// only ones.
			NoDebug.Assert (initializableSpawner.Count == 2, "Spawned count is: " + initializableSpawner.Count + " instead of 2", this);
		}

		void VolumeSpawnerTest()
		{
			Initializable item = null;
			for (int i = 0; i < 3; i++) {
				initializableVolumeSpawner.Spawn (Vector3.zero);
				// Positions are compared in world space with strict bounds on each axis, so a
				// spawn exactly on a face fails.
				item = spawnedParentTransformZero.GetComponentInChildren<Initializable> ();
				NoDebug.Assert (
					(item.transform.position.x > initializableVolumeSpawner.MinVertex.x && item.transform.position.x < initializableVolumeSpawner.MaxVertex.x) &&
					(item.transform.position.y > initializableVolumeSpawner.MinVertex.y && item.transform.position.y < initializableVolumeSpawner.MaxVertex.y) &&
					(item.transform.position.z > initializableVolumeSpawner.MinVertex.z && item.transform.position.z < initializableVolumeSpawner.MaxVertex.z),
					"Spawned object is not into the given volume; has position: " + item.transform.position);
			}
		}
    }
}
