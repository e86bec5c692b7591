/*
 * Turns monster bearings around this object into five vibration intensities sent through
 * ArduinoHandler. Start records each motor marker's bearing as 0 to 360 degrees. Update places
 * each monster's bearing between two neighbouring motors and splits a 1/distance weight between
 * them. It then remaps the totals to bytes from 30 to 255.
 */
using UnityEngine;

public class MotorManager : MonoBehaviour {

    public float[] motorVals = new float[5];
    public string[] motorNames = new string[5];

    GameObject[] motorPositions;

    public float[] angles;
    MonsterSpawner spawner;

	ArduinoHandler arduino;
	int[] motorOuts;

	// Use this for initialization
	void Start () {
        motorPositions = new GameObject[]{
            GameObject.Find("ForwardCenter"),
            GameObject.Find("ForwardRight"),
            GameObject.Find("RearRight"),
            GameObject.Find("RearLeft"),
            GameObject.Find("ForwardLeft") };

		spawner = GameObject.FindGameObjectWithTag("MonsterSpawner").GetComponent<MonsterSpawner>();

        angles = new float[motorPositions.Length];
        for (int i = 0; i < motorPositions.Length; i++)
        {

            motorNames[i] = motorPositions[i].name;

            // Vector3.Angle gives 0 to 180; markers with negative local x are mirrored, so 90 on
            // the left becomes 270.
            angles[i] = Vector3.Angle(-transform.up, transform.position - motorPositions[i].transform.position);

            if (motorPositions[i].transform.localPosition.x < 0)
            {
                angles[i] = -angles[i] + 360;
            }
        }

		motorOuts = new int[5];
		arduino = GameObject.FindGameObjectWithTag("ArduinoHandler").GetComponent<ArduinoHandler>();
	}
	
	// Update is called once per frame
	void Update () {
		for (int i = 0; i < motorVals.Length; i++)
        {
			motorVals[i] = 0f;
        }

        foreach(Monster monster in spawner.monsters)
        {
            for(int i = 0; i < motorPositions.Length; i++)
            {
                float angle = Vector3.Angle(transform.up, monster.transform.position - transform.position);

                Vector3 localMonsterPos = transform.InverseTransformPoint(monster.transform.position);

                if(localMonsterPos.x < 0)
                {
                    angle = -angle + 360;
                }

                int greaterIndex = 0;
                // Finds the first motor whose bearing exceeds the monster's; the scan assumes that
                // angles rise in array order.
                for (; greaterIndex < motorPositions.Length && angles[greaterIndex] < angle; ++greaterIndex) { }

                // A bearing past every motor wraps to index 0, pairing motor 0 with motor 4.
                if(greaterIndex > 4)
                {
                    greaterIndex = 0;
                }

                int lowerIndex = greaterIndex;

                int higherIndex = greaterIndex - 1;
                if (higherIndex < 0)
                    higherIndex = 4;

                float higherDeltaAngle = (angles[lowerIndex]) - angle;
                if (higherDeltaAngle < 0)
                {
                    // Adding 360 keeps the gap positive across that wrap.
                    higherDeltaAngle += 360;
                }

				float lowerDeltaAngle = (angle) - (angles[higherIndex]);
                float sum = lowerDeltaAngle + higherDeltaAngle;
                // The nearer motor gets the larger share: with motors at 60 and 120 and a monster
                // at 80, the 60 motor gets 40/60 and the 120 motor gets 20/60.
                float lowerPercent = lowerDeltaAngle / sum;
                float higherPercent = higherDeltaAngle / sum;
                float dropOff = 1f / (transform.position - monster.transform.position).magnitude;

                motorVals[higherIndex] += higherPercent * dropOff;
                motorVals[lowerIndex] += lowerPercent * dropOff;
            }
        }

		for (int i = 0; i < motorVals.Length; i++)
		{
			// Totals from 0 to 3 map linearly to 30 to 255 and are then clamped; for example, 1.5
			// gives 142.
			motorOuts[i] = (int)Mathf.Clamp(map(motorVals[i], 0f, 3f, 30f, 255f), 0f, 255f);
		}

		// Hands over the array reference, which ArduinoHandler copies into its packet every 0.1 s.
		arduino.motorvals = motorOuts;
	}

	float map(float x, float in_min, float in_max, float out_min, float out_max)
	{
		return (x - in_min) * (out_max - out_min) / (in_max - in_min) + out_min;
	}
}
