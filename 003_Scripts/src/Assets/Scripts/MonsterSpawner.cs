/*
 * Every spawnInterval seconds of summed frame time, it clones monsterPrefab spawnDistance units
 * from the spawner in the XY plane and parents it here. It gives the clone a back-reference to
 * this spawner and adds it to monsters, the list that MotorManager and Player iterate and
 * Monster.Kill removes from.
 */
using UnityEngine;
using System.Collections.Generic;

public class MonsterSpawner : MonoBehaviour {

	public float spawnInterval = 10;
	public float timeSinceSpawn = 0;
	public float spawnDistance = 10;

	public List<Monster> monsters = new List<Monster>();

	// Responsible for spawning monsters into the game
	public GameObject monsterPrefab;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		timeSinceSpawn += Time.deltaTime;

		if (timeSinceSpawn > spawnInterval) {
            int randomAngle = Random.Range(0, 360);
            // Spawn a monster
            Vector3 offset = new Vector3 (Mathf.Cos (randomAngle), Mathf.Sin (randomAngle), 0);
			offset.Normalize ();
			offset *= spawnDistance;
			Vector3 position = transform.position + offset;
			GameObject monsterInstance = (GameObject)Instantiate (monsterPrefab, position, new Quaternion ());
			monsterInstance.transform.parent = transform;

			monsterInstance.GetComponent<Monster> ().spawner = this;
			monsters.Add (monsterInstance.GetComponent<Monster> ());

			// Reset to zero, dropping any overshoot past the interval.
			timeSinceSpawn = 0;
		}
	}
}
