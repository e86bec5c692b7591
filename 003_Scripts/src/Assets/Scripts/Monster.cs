using UnityEngine;

public class Monster : MonoBehaviour {

	private Transform player;

	// Constant walkspeed
	public float movementSpeed;

	// How much damage does this monster do upon contact?
	public int damageDone;

	public MonsterSpawner spawner;

	public bool dieNextTick = false;
	
	// Use this for initialization
	void Start () {
		movementSpeed = 1.0f;
		player = GameObject.FindGameObjectWithTag ("Player").transform;

		damageDone = 1;
	}
	
	// Update is called once per frame
	void Update () {
		// Kill is deferred to this object's own Update so it never edits spawner.monsters while a
		// loop in Player.Attack runs over it.
		if (dieNextTick) {
			Kill ();
		} else {
			transform.Translate ((player.position - transform.position).normalized * movementSpeed * Time.deltaTime);
		}
	}

	public void Kill() {
		// Removal keeps MotorManager and Player from using a destroyed monster.
		spawner.monsters.Remove (this);
		gameObject.active = false;
		GameObject.Destroy (gameObject);
	}
}
