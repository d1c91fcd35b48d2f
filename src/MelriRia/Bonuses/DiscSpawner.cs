using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

namespace MelriRia.Bonuses
{
	// The script that handles the spawn of discs in the discus games.
	public class DiscSpawner : MonoBehaviour, ISpawner {

		// The disc prefabs list.
		private List<GameObject> itemPrefabs;

		private Action<GameObject> _itemGenerated;

		// Whether or not the spawn is activated.
		private bool spawnActive = false;

		// The speed of the disc.
		public float projectileSpeed = 600.0f;
		// The amount of time to wait before the program generates a new disc.
		public float timeBetweenItems = 1.5f;

		// The main camera object.
		public GameObject cameraObject;

		// The left x-axis boundry for the disc.
		float left = 0.0f;
		// The right x-axis boundry for the disc.
		float right = 0.0f;
		// The top y-axis boundry for the disc.
		float top = 0.0f;
		// The bottom y-axis boundry for the disc.
		float bottom = 0.0f;

		#region ISpawner implementation

		public Action<GameObject> itemGenerated { get { return _itemGenerated; } set { _itemGenerated = value; } }

		#endregion

		#region public methods

		// Makes the disc faster.
		public void SpeedUp()
		{
			// Each speed-up multiplies speed by 1.05 and shortens the interval by 0.05 seconds;
			// enough calls can drive the interval to zero or below.
			projectileSpeed *= 1.05f;
			timeBetweenItems -= 0.05f;
		}

		// makes the disc slower.
		public void SpeedDown()
		{
			projectileSpeed *= 0.95f;
			timeBetweenItems += 0.05f;
		}

		// Spawns a disc.
		public void SpawnItem()
		{
			// pick a disc and insatntiate it.
			GameObject projectileItemPrefab = itemPrefabs[UnityEngine.Random.Range (0, itemPrefabs.Count)];
			GameObject newProjectileObject = (GameObject) GameObject.Instantiate (projectileItemPrefab);
			newProjectileObject.transform.SetParent (this.transform);
			// calculate a random coordinate for the disc.
			float x = UnityEngine.Random.Range (left, right);
			// Top and bottom come from the mouth pieces, so the spawn area matches the opened
			// mouth.
			float y = UnityEngine.Random.Range (top, bottom);
			// get the x and y rotation.
			int[] rotations = new int[]{ 135, 235 };
			// The 135 rotation is paired with a positive x direction and 235 with a negative one,
			// so the tilt matches the flight.
			int xRotation = rotations[UnityEngine.Random.Range (0, rotations.Length)];
			float zRotation = UnityEngine.Random.Range (10, 70);
			// set the position of the disc.
			newProjectileObject.transform.localPosition = new Vector3 (x, y, newProjectileObject.transform.localPosition.z);
			// get the disc's child and set it's rotation.
			var discus = newProjectileObject.gameObject.transform.GetChild (0);
			discus.eulerAngles = new Vector3 (discus.eulerAngles.x + zRotation, discus.eulerAngles.y + xRotation, discus.eulerAngles.z);
			// fire the callback.
			if(_itemGenerated != null)
				_itemGenerated(newProjectileObject);
			// shoot the disc to a random direction.
			Vector3 direction = Vector3.one;
			if(xRotation == 135){
				direction.x = UnityEngine.Random.Range(0.13f, 0.23f);
				direction.y = UnityEngine.Random.Range(-0.03f, 0.03f);
			}
			else{
				direction.x = UnityEngine.Random.Range(-0.1f, -0.05f);
				direction.y = UnityEngine.Random.Range(-0.03f, 0.03f);
			}
			newProjectileObject.GetComponent <IProjectile> ().Shoot (projectileSpeed,
			                                                        direction, 
			                                                        cameraObject.transform.position.z + 300);
		}

		// Starts the game.
		public void StartSpawn(List<GameObject> itemPrefabs)
		{
			this.itemPrefabs = itemPrefabs;
			spawnActive = true;
			// Start the spawn coroutine.
			StartCoroutine (startSpawning ());
		}

		// Stops the spawn.
		public void StopSpawn()
		{
			spawnActive = false;
		}

		// set the spawn boundries.
		public void SetSpawnBoundries(float left, float right, float top, float bottom)
		{
			this.left = left;
			this.right = right;
			this.top = top;
			this.bottom = bottom;
		}

		// Coroutine that handles the spawning.
		private IEnumerator startSpawning()
		{
			while (spawnActive) {
				SpawnItem();
				// The interval is read on each pass, so speed changes apply to the next wait.
				yield return new WaitForSeconds (timeBetweenItems);
			}
		}

		#endregion
	}
}
