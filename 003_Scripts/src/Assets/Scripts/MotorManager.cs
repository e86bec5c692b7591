/*
 * Turns monster positions into five vibration strengths. Each motor's bearing around the player is
 * measured once at start. Every frame, each monster's bearing is placed between the two
 * neighbouring motors, and its inverse distance is split between them. The sums are mapped to
 * 30..255 and handed to ArduinoHandler by sharing the motorOuts array.
 */
using UnityEngine;

public class MotorManager : MonoBehaviour {


	public float[] motorVals = new float[5]{0, 0, 0, 0, 0};
	public string[] motorNames = new string[5];
	private GameObject[] motorPositions;

	public float[] angles;
	private MonsterSpawner spawner;
	private ArduinoHandler arduino;

	private int[] motorOuts;

		// Use this for initialization
	void Start () {
		
		motorPositions = new GameObject[]{
			GameObject.Find ("ForwardCenter"),
			GameObject.Find ("ForwardRight"),
			GameObject.Find ("RearRight"),
			GameObject.Find ("RearLeft"),
			GameObject.Find ("ForwardLeft")
		};

		spawner = GameObject.FindGameObjectWithTag ("MonsterSpawner").GetComponent<MonsterSpawner> ();
		angles = new float[motorPositions.Length];
		for (int i = 0; i < motorPositions.Length; ++i) {
			motorNames [i] = motorPositions [i].name;

			// The bearing is the angle from the up axis, 0..180; motors with negative local x are
			// mirrored to 360 minus that, giving a 0..360 bearing.
			angles [i] = Vector3.Angle (-transform.up, transform.position - motorPositions [i].transform.position);
			if (motorPositions[i].transform.localPosition.x < 0) {
				angles [i] = -angles [i] + 360;
			}
		}

		motorOuts = new int[5];
		arduino = GameObject.FindGameObjectWithTag ("ArduinoHandler").GetComponent<ArduinoHandler> ();
	}
	
	// Update is called once per frame
	void Update () {
		// Set values to 0 first
		for (int i = 0; i < motorVals.Length; ++i) {
			motorVals [i] = 0;
		}

		// Update the vibration values
		foreach (Monster monster in spawner.monsters) {

			for (int i = 0; i < motorPositions.Length; ++i) {
				float enemy_angle = Vector3.Angle (transform.up, monster.transform.position - transform.position);
				if (transform.InverseTransformPoint (monster.transform.position).x < 0) {
					enemy_angle = -enemy_angle + 360;
				}

				// Find my rear and my front based off of the enemy's angle
				int front = 0;
				// Finds the first motor whose bearing is not below the monster's, relying on
				// bearings that ascend in array order; past the last motor it wraps to front 0 and
				// rear 4.
				while (front < motorPositions.Length && angles[front] < enemy_angle) {
					front++;
				}
				if (front > 4) front = 0;
				int rear = front - 1;
				if (rear < 0) {
					rear = 4;
				}

				float frontdelta = angles [front] - enemy_angle;
				if (frontdelta < 0) frontdelta += 360;

				float rearDelta = enemy_angle - angles [rear];

				float delta = rearDelta + frontdelta;
				// Example with bearings 72 and 144 and a monster at 100: rearDelta is 28 and
				// frontdelta is 44, so the rear motor gets 44/72 ≈ 0.61 of the magnitude and the
				// front motor gets 0.39, with the nearer motor weighted more.
				float ratioToRear = rearDelta / delta;
				float ratioToFront = frontdelta / delta;

				// distance magnitude
				// Higher distance magnitude means that the enemy is closer and should likely
				// produce a higher vibration in the motor
				float magnitude = 1 / (transform.position - monster.transform.position).magnitude;
				motorVals [rear] += ratioToFront * magnitude;
				motorVals [front] += ratioToRear * magnitude;
			}
		}

		for (int i = 0; i < motorVals.Length; ++i) {

			// map sends 0 to 30 and 3 to 255, so 1 becomes 105.
			motorOuts[i] = (int)Mathf.Clamp(map (motorVals [i], 0, 3, 30, 255), 0, 255);
		}
		arduino.motorvals = motorOuts;

	}

	float map(float x, float in_min, float in_max, float out_min, float out_max)
	{
		return (x - in_min) * (out_max - out_min) / (in_max - in_min) + out_min;
	}
}
