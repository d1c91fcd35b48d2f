/*
 * Spawns items from given prefabs within set boundaries. Spawn speed can go up or down, and a
 * callback receives each generated object.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public interface ISpawner {
	Action<GameObject> itemGenerated{ set; get; }
	void SpeedUp();
	void SpeedDown();
	void SpawnItem();
	void StartSpawn( List<GameObject> itemPrefabs );
	void StopSpawn();
	void SetSpawnBoundries(float left, float right, float top, float bottom);
}
