/*
 * Moves a monster toward the object tagged Player each frame, and on a frame when dieNextTick is
 * set, takes it off its spawner's list and destroys it instead.
 */
using UnityEngine;
using System.Collections.Generic;

public class Monster : MonoBehaviour {

	Transform player;
	public float movementSpeed;
	public int damageDone;
    public bool dieNextTick;

    ArduinoHandler arduinoHandler; //Reference to our handler

    public MonsterSpawner spawner;
		
	// Use this for initialization
	void Start () {
        movementSpeed = 1f;
		player = GameObject.FindGameObjectWithTag ("Player").transform;
        arduinoHandler = GameObject.FindGameObjectWithTag("ArduinoHandler").GetComponent<ArduinoHandler>();
        damageDone = 1;
    }
	
	// Update is called once per frame
	void Update () {

        if (dieNextTick)
        {
            Kill();
        } else
        {
            // Normalizing the offset makes speed independent of distance: with movementSpeed 1 the
            // monster moves 1 unit per second.
            transform.Translate((player.position - transform.position).normalized * movementSpeed * Time.deltaTime);
        }
	}

    public void Kill()
    {
        // spawner must be set before Kill runs, or this line throws.
        spawner.monsters.Remove(this);
        gameObject.active = false;
        Object.Destroy(gameObject);
    }
}
