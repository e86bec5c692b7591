using UnityEngine;
using System.Collections.Generic;

public class MonsterSpawner : MonoBehaviour {
    public GameObject monsterPrefab;
    public List<Monster> monsters = new List<Monster>();

    public float spawnInterval = 10f; //Spawn every x seconds
    public float timeSinceSpawn;
    public float spawnDistance = 10f; //Distance to player
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        timeSinceSpawn += Time.deltaTime;
        if (timeSinceSpawn > spawnInterval)
        {
            int angle = Random.Range(0, 360); //Random angle from player
            Vector3 direction = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0);
            direction.Normalize();
            direction = direction * spawnDistance; //Move from player by spawnDistance in direction of that angle
            Vector3 realSpawnPoint = transform.position + direction;

            GameObject monster = (GameObject) Monster.Instantiate(monsterPrefab, realSpawnPoint, new Quaternion()); //Instantiate monster
            monster.transform.parent = transform;

            monster.GetComponent<Monster>().spawner = this;

            monsters.Add(monster.GetComponent<Monster>());
            timeSinceSpawn = 0;
        }
	}
}
