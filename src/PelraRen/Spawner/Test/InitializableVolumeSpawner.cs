/*
 * Places a pooled, re-initialized Initializable at a base-selected position plus the offset, local
 * to spawnedParentTo, and exposes the volume corners' world positions.
 */
using UnityEngine;

namespace PelraRen.Spawner.Test
{
	public class InitializableVolumeSpawner : VolumeSpawner {
		public InitializablePool itemsPool;

		public Vector3 MinVertex {
			get {
				return minVolumeVertex.position;
			}
		}

		public Vector3 MaxVertex {
			get {
				return maxVolumeVertex.position;
			}
		}

		/// <summary>
		/// Empty override, so base Awake code does not run.
		/// </summary>
		protected override void Awake ()
		{
			//no-op
		}

		public override void Spawn (Vector3 offset)
		{
			var position = SelectPosition ();
			position += offset;

			var item = itemsPool.Get () as Initializable;
			item.Initialize ();
			item.transform.parent = spawnedParentTo;
			item.transform.localPosition = position;
		}
	}
}
