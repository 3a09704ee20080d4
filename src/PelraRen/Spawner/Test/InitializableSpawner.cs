/*
 * Takes an Initializable from its pool, resets it with Initialize, places it under spawnedParentTo
 * at the given local offset, and counts each spawn.
 */
using UnityEngine;
using PelraRen.Utility;

namespace PelraRen.Spawner.Test
{
	public class InitializableSpawner : ASpawner
	{
		public InitializablePool itemsPool;

		/// <summary>
		/// Never decreases when items return to the pool.
		/// </summary>
		int spawned;
		public int Count
		{
			get
			{
				return spawned;
			}
		}

		protected override void Awake ()
		{
			NoDebug.Assert (itemsPool != null, "Missing Initializable Pool", this);

			spawned = 0;
		}

		public override void Spawn (Vector3 offset)
		{
			var item = itemsPool.Get () as Initializable;
			item.Initialize ();
			item.transform.parent = spawnedParentTo;
			item.transform.localPosition = offset;

			spawned++;
		}
	}
}
