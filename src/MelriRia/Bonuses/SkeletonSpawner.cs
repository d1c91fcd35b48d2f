using System;
using UnityEngine;
using System.Collections.Generic;


namespace MelriRia.Bonuses {
	/// <summary>
	/// This class manages spawning of the Skeleton Enemies.	
	/// </summary>
	public class SkeletonSpawner: MonoBehaviour {
		#region Serialized Fields
		/// <summary>
		/// An array of Skeleton Prefabs
		/// </summary>
		public List<GameObject> itemPrefabs;

		/// <summary>
		/// The time between items.
		/// </summary>
		public float timeBetweenItems = 1.5f;

		/// <summary>
		/// The time to rise out of ground.
		/// </summary>
		public float timeToRiseOutOfGround = 1.0f;

		/// <summary>
		/// Spawners including Spawn Points of each Holes in the background.
		/// </summary>
		public List<GameObject> spawnPoints;
		#endregion

		#region Private Instance Variables
		private Action<GameObject> _itemGenerated;
		private bool spawnActive = false;
		#endregion

		#region Public Interface Setter Getter Functions
		public Action<GameObject> itemGenerated {
			get { return _itemGenerated; }
			set { _itemGenerated = value; }
		}
		#endregion

		public SkeletonSpawner () {}

		/// <summary>
		/// Speeds up spawn rate.
		/// </summary>
		public void SpeedUp() {
			// Each call takes 0.05 seconds off with no lower bound, so repeated calls can drive
			// the interval to zero or below.
			timeBetweenItems -= 0.05f;
		}

		/// <summary>
		/// Speeds down spawn rate.
		/// </summary>
		public void SpeedDown() {
			// Adds back exactly what one SpeedUp removes, so matched calls cancel out.
			timeBetweenItems += 0.05f;
		}

		/// <summary>
		/// Spawns the item. 
		/// </summary>
		/// <param name="holeIndex">Hole in the background list index.</param>
		/// <param name="spawnPosition">Spawn position in the background space.</param>
		public void SpawnItem(int holeIndex, Vector3 spawnPosition) { //random generate skeleton
            // A fresh copy of the position is handed to the skeleton, so later changes to the
            // argument do not reach it.
            Vector3 _spawnPosition = new Vector3(spawnPosition.x, spawnPosition.y, spawnPosition.z);

			// Spawn
			GameObject randomPrefab = itemPrefabs[UnityEngine.Random.Range(0, itemPrefabs.Count)];
			// Random.Range with int bounds excludes the upper bound, so every prefab index is
			// reachable; an empty list throws here.
			GameObject newSkeletonPoint = GameObject.Instantiate(randomPrefab) as GameObject;
			// Parenting under the spawner keeps the local spawn position in the spawner's space.
			newSkeletonPoint.transform.parent = this.transform;

			// setup skeleton and start
			SkeletonController skeleton = newSkeletonPoint.GetComponent<SkeletonController>();
			// Setup must run before the rise coroutine starts so that it uses this position,
			// duration and hole index.
			skeleton.SetupSkeleton(_spawnPosition, timeToRiseOutOfGround, holeIndex);
			// The coroutine runs on the spawner, so disabling or destroying the spawner stops
			// every skeleton's rise.
			StartCoroutine(skeleton.RiseAndDuck());

			// trigger callback
			if(_itemGenerated != null) {
				// Listeners receive the new object only after setup and the rise have begun.
				_itemGenerated(newSkeletonPoint);
			}
		}

		/// <summary>
		/// Starts the spawn.
		/// </summary>
		/// <param name="_itemPrefabs">A list of prefabs to be spawn.</param>
		public void StartSpawn(List<GameObject> _itemPrefabs) {
			// The prefab argument is not used; spawning always draws from itemPrefabs.
			spawnActive = true;
			// Exactly one skeleton per hole, with the list index passed as the hole index.
			for (int i = 0; i < spawnPoints.Count; i++) {
				SpawnItem(i, spawnPoints[i].transform.localPosition);
			}
		}

		/// <summary>
		/// Stops the spawn.
		/// </summary>
		public void StopSpawn() {
			// Only the flag is cleared; skeletons already spawned keep running.
			spawnActive = false;
		}

		/// <summary>
		/// Sets the spawn boundries.
		/// </summary>
		/// <param name="left">Left.</param>
		/// <param name="right">Right.</param>
		/// <param name="top">Top.</param>
		/// <param name="bottom">Bottom.</param>
		public void SetSpawnBoundries(float left, float right, float top, float bottom) {
		}
	}
}
