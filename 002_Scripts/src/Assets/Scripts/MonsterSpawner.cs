/*
 * Every spawnInterval seconds, places a monster prefab at spawnDistance from the spawner in the XY
 * plane, parents it here and registers it in monsters, the list that MotorManager and Player read.
 */
using UnityEngine;
using System.Collections.Generic;

public class MonsterSpawner : MonoBehaviour {

    public GameObject monsterPrefab;

    public float spawnInterval = 10.0f;
    public float spawnDistance = 10.0f;

    public float timeSinceSpawn;

    public List<Monster> monsters = new List<Monster>();

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        timeSinceSpawn += Time.deltaTime;
        if (timeSinceSpawn > spawnInterval)
        {
            // Gives an integer from 0 to 359; the cosine and sine pair built from it already has
            // length one.
            int rot = Random.Range(0, 360);
            Vector3 pos = new Vector3(Mathf.Cos(rot), Mathf.Sin(rot), 0.0f);
            pos.Normalize();
            pos *= spawnDistance;
            Vector3 spawnPos = transform.position + pos;

            GameObject monster = (GameObject)Instantiate(monsterPrefab, spawnPos, new Quaternion());
            monster.transform.parent = transform;
            // Back-reference that Monster.Kill uses to unregister itself.
            monster.GetComponent<Monster>().spawner = this;

            monsters.Add(monster.GetComponent<Monster>());

            timeSinceSpawn = 0;
        }

	}
}
