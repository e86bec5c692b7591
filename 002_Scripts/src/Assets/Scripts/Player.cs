/*
 * Drives the player from controller input. Each frame it stores the latest accelerometer vector in
 * a four-slot ring buffer and turns the buffer into attackPower. It calls Attack when that value
 * exceeds AttackThreshold and AttackCooldown has passed, and it also turns about Z by the gyro
 * value. Attack marks monsters inside a 50-degree cone within 5 units to die on their next Update,
 * and stores the cone's edge endpoints, which the gizmo drawing shows for one second. Touching a
 * monster costs its damageDone in health and kills it.
 */
using UnityEngine;
using System.Collections.Generic;

public class Player : MonoBehaviour
{

	public int health;

	ArduinoHandler arduinoHandler;

	private Vector3[] Accels;
	private int deltaAccelPtr;
	private int numAccels = 4;
	public float AttackThreshold = 400.0f;
	public float AttackCooldown = 1.0f;
	/// <summary>
	/// Starts above the cooldown, so the first swing is not blocked.
	/// </summary>
	private float timeSinceAttack = 100.0f;
    public float attackPower = 0.0f;

    public List<PlayerAttackData> attackData = new List<PlayerAttackData>();
    static float maxAttackDistance = 5.0f;
    static float attackConeAngle = 50.0f;
    static float drawConeTime = 1.0f;

    void Start()
	{
		health = 10;

		arduinoHandler = GameObject.FindGameObjectWithTag("ArduinoHandler").GetComponent<ArduinoHandler>();

		Accels = new Vector3[numAccels];
		for (var i = 0; i < numAccels; ++i)
		{
			Accels[i] = Vector3.zero;
        }
    }

	void Update()
	{
		timeSinceAttack += Time.deltaTime;
        
		UpdateAcceleration();
		CheckForAttack();

        UpdateRotation();
    }

	void UpdateAcceleration()
	{
		Vector3 curAccel = new Vector3(arduinoHandler.Nunchuck.AccelX, arduinoHandler.Nunchuck.AccelY, arduinoHandler.Nunchuck.AccelZ);

        Debug.Log("Accel: " + curAccel.ToString());
		// The pointer wraps from 3 to 0, overwriting the oldest slot.
		++deltaAccelPtr;
		if (deltaAccelPtr >= Accels.Length)
			deltaAccelPtr = 0;

		Accels[deltaAccelPtr] = curAccel;
	}

	void CheckForAttack()
	{
		Vector3 delta = Vector3.zero;

		for (var i = 1; i < Accels.Length; ++i)
		{
			// The differences telescope, so delta is the last slot minus the first; slots 0 and 3
			// holding (0,0,0) and (500,0,0) give 500, above the default 400.
			delta += Accels[i] - Accels[i - 1];
		}

        attackPower = Mathf.Abs(delta.magnitude);

		if (timeSinceAttack > AttackCooldown && Mathf.Abs(delta.magnitude) > AttackThreshold)
		{
			timeSinceAttack = 0.0f;
			Attack();
		}
	}
    void UpdateRotation()
    {
        // Dead zone: readings from -4 to 4 are ignored, while a reading of 10 turns 10 degrees per
        // second.
        if(Mathf.Abs(arduinoHandler.turnVal) > 4)
        {
            transform.Rotate(0, 0, arduinoHandler.turnVal * Time.deltaTime);
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        Debug.Log("Collide");
        if(collision.collider.tag == "Monster")
        {
            Monster m = collision.collider.GetComponent<Monster>();
            health -= m.damageDone;
            m.Kill();
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Monster")
        {
            Monster m = other.GetComponent<Monster>();
            health -= m.damageDone;
            m.Kill();
        }
    }

    public void Attack()
    {
        MonsterSpawner spawner = GameObject.FindWithTag("MonsterSpawner").GetComponent<MonsterSpawner>();
        foreach(Monster monster in spawner.monsters)
        {
            // Inside the cone means within half of attackConeAngle, 25 degrees, of transform.up.
            float ang = Vector3.Angle(transform.up, monster.transform.position - transform.position);

            if(ang <= attackConeAngle / 2.0f && ang >= -(attackConeAngle / 2.0f))
            {
                if((transform.position - monster.transform.position).magnitude <= maxAttackDistance)
                {
                    monster.dieNextTick = true;
                }
            }
        }

        // The transform is rotated by +25 and then -25 degrees to read each edge direction, and
        // restored from euler in between and afterwards, so the player's facing is unchanged.
        Vector3 euler = transform.eulerAngles;
        transform.Rotate(transform.forward, attackConeAngle / 2.0f);
        Vector3 firstLineEnd = transform.position + transform.up * maxAttackDistance;

        transform.eulerAngles = euler;

        transform.Rotate(transform.forward, 360.0f - attackConeAngle / 2.0f);
        Vector3 secondLineEnd = transform.position + transform.up * maxAttackDistance;

        transform.eulerAngles = euler;
        Debug.Log("data2");
        Debug.Log(firstLineEnd);
        Debug.Log(secondLineEnd);
        attackData.Add(new PlayerAttackData(firstLineEnd, secondLineEnd, Time.time));
    }

    void OnDrawGizmos()
    {
        // Entries older than drawConeTime are pruned only here, when gizmos are drawn.
        attackData.RemoveAll(TimeElapsed);
        Player player = GameObject.FindWithTag("Player").GetComponent<Player>();
        foreach(PlayerAttackData data in attackData)
        {
            Gizmos.color = Color.yellow;
            Gizmos.DrawLine(player.transform.position, data.firstLineEnd);
            Gizmos.DrawLine(player.transform.position, data.secondLineEnd);
        }
    }

    static bool TimeElapsed(PlayerAttackData data)
    {
  
        if (Time.time - data.startTime >= drawConeTime)
            return true;
        return false;
    }
}

/// <summary>
/// Holds the endpoints of the two cone edges and the attack time, which is used to expire the
/// drawing.
/// </summary>
public class PlayerAttackData
{
    public Vector3 firstLineEnd;
    public Vector3 secondLineEnd;
    public float startTime;
    public PlayerAttackData(Vector3 pFirstLineEnd, Vector3 pSecondLineEnd, float pStartTime)
    {
        firstLineEnd = pFirstLineEnd;
        secondLineEnd = pSecondLineEnd;
        startTime = pStartTime;
    }
}
