/*
 * Moves toward the player each frame, and removes itself from its spawner's list before being
 * destroyed.
 */
using UnityEngine;

public class Monster : MonoBehaviour {

    Transform player;
    public float movementSpeed;
    public int damageDone;
    public bool dieNextTick = false;

    public MonsterSpawner spawner;

    // Use this for initialization
    void Start () {
        // Overrides any inspector values.
        movementSpeed = 1.0f;
        player = GameObject.FindGameObjectWithTag("Player").transform;

        damageDone = 1;
    }
	
	// Update is called once per frame
	void Update () {
        // The deferred kill lets Player.Attack flag monsters while it iterates the spawner's list,
        // which Kill modifies.
        if (dieNextTick)
        {
            Kill();
            return;
        }

        transform.Translate((player.position - transform.position).normalized * movementSpeed * Time.deltaTime);
    }

    public void Kill()
    {
        spawner.monsters.Remove(this);
        gameObject.active = false;
        Destroy(gameObject);
    }
}
