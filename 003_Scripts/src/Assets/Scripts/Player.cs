/*
 * Controls the player from the serial sensors. Each frame it stores the latest nunchuck
 * acceleration in a four-slot ring and treats a large change across the ring as a swing. A swing
 * made after the cooldown marks monsters inside a 50 degree cone within 5 units for death. The
 * player turns about Z by the gyro value and loses health when a monster touches it. Attack cones
 * are kept as PlayerAttackData and drawn as gizmos for one second.
 */
using UnityEngine;
using System.Collections.Generic;

public class Player : MonoBehaviour {

	public int health;

	private ArduinoHandler arduinoHandler;

	private Vector3[] Accels;

	private int numAccels = 4;
	private int deltaAccelPtr = 0;

	public List<PlayerAttackData> attackData = new List<PlayerAttackData>();

	private static float maxAttackDistance = 5;
	private static float attackConeAngle = 50;

	private static float drawConeTime = 1.0f;

	public float AttackThreshold = 400;
	public float AttackCooldown = 1.0f;
	/// <summary>
	/// Starts high so the first swing is not held back by the cooldown.
	/// </summary>
	private float timeSinceAttack = 100.0f;

	public float attackPower = 0f;

	// Use this for initialization
	void Start () {

		health 				= 10;
		arduinoHandler 		= GameObject.FindGameObjectWithTag ("ArduinoHandler").GetComponent<ArduinoHandler> ();
		Accels				= new Vector3[numAccels];
		for ( int i = 0; i < numAccels ; i++){
			Accels [i] = Vector3.zero;
		}
    }
	
	// Update is called once per frame
	void Update () {
		timeSinceAttack += Time.deltaTime;

		UpdateAcceleration ();
		CheckForAttack ();
		UpdateRotation ();
	}

	void UpdateAcceleration() {
		Vector3 currentAccel = new Vector3 (arduinoHandler.Nunchuck.AccelX, arduinoHandler.Nunchuck.AccelY, arduinoHandler.Nunchuck.AccelZ);
		Debug.Log ("Accel: " + currentAccel.ToString());

		deltaAccelPtr++;
		if (deltaAccelPtr >= Accels.Length)
			deltaAccelPtr = 0;

		Accels [deltaAccelPtr] = currentAccel;
	}

	void CheckForAttack() {

		Vector3 delta = Vector3.zero;
		for (int i = 1; i < Accels.Length; ++i) {
			// The sum telescopes to Accels[3] minus Accels[0]; for example, slots holding (0,0,0)
			// and (300,300,0) give about 424, above the default threshold of 400.
			delta += Accels[i] - Accels[i - 1];
		}

		attackPower = Mathf.Abs (delta.magnitude);

		if (timeSinceAttack > AttackCooldown && Mathf.Abs (delta.magnitude) > AttackThreshold) {
			timeSinceAttack = 0;
			Attack ();
		}
	}

	void UpdateRotation() {
		// Rotate around Z axis using gyroscope
		if (Mathf.Abs (arduinoHandler.turnVal) > 4) {
			transform.Rotate (new Vector3 (0, 0, arduinoHandler.turnVal * Time.deltaTime));
		}
	}

	void OnCollisionEnter(Collision collision) {
		Debug.Log ("Collide");
		if (collision.collider.tag == "Monster") {
			Monster deadMonster = collision.collider.GetComponent<Monster> ();
			health -= deadMonster.damageDone;

			deadMonster.Kill ();
		}
	}

	void OnTriggerEnter(Collider other) {
		if (other.tag == "Monster") {
			Monster deadMonster = other.GetComponent<Monster> ();
			health -= deadMonster.damageDone;

			deadMonster.Kill ();
		}
	}

	public void Attack() {
		MonsterSpawner spawner = GameObject.FindWithTag ("MonsterSpawner").GetComponent<MonsterSpawner> ();

		foreach (Monster monster in spawner.monsters) {
			// check if it is within the angle
			float monsterAngle = Vector3.Angle (transform.up, monster.transform.position - transform.position);
			if (monsterAngle <= attackConeAngle / 2 && monsterAngle >= -attackConeAngle / 2) {
				// check if within the distance
				if ((transform.position - monster.transform.position).magnitude <= maxAttackDistance) {
					// Death is deferred to the monster's own Update because Kill removes it from
					// spawner.monsters, which this loop is enumerating.
					monster.dieNextTick = true;
				}
			}
		}

		// draw the cone


		Vector3 oldEulerAngles = transform.eulerAngles;
		// The transform is briefly rotated 25 degrees each way to sample the cone's edge points,
		// and its Euler angles are restored after each.
		transform.Rotate (transform.forward, attackConeAngle/2);
		Vector3 firstLineEnd = transform.position + transform.up * maxAttackDistance;
		transform.eulerAngles = oldEulerAngles;
		transform.Rotate (transform.forward, 360 - attackConeAngle/2);
		Vector3 secondLineEnd = transform.position + transform.up * maxAttackDistance;
		transform.eulerAngles = oldEulerAngles;

		Debug.Log ("data2");
		Debug.Log (firstLineEnd);
		Debug.Log (secondLineEnd);

		attackData.Add (new PlayerAttackData (firstLineEnd, secondLineEnd, Time.time));
	}

	void OnDrawGizmos() {
		
		// Entries at least drawConeTime old are dropped before drawing.
		attackData.RemoveAll(TimeElapsed);

		Player player = GameObject.FindWithTag("Player").GetComponent<Player> ();
		foreach(PlayerAttackData p in attackData){
			Gizmos.color = Color.yellow;
			Gizmos.DrawLine (player.transform.position, p.firstLineEnd);
			Gizmos.DrawLine (player.transform.position, p.secondLineEnd);
		}
	}

	static bool TimeElapsed(PlayerAttackData data){
		if (Time.time - data.startTime >= drawConeTime)
			return true;
		return false;
	}
}
