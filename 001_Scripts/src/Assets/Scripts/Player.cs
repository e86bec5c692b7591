using UnityEngine;
using System.Collections.Generic;


public class Player : MonoBehaviour {
    ArduinoHandler arduinoHandler; 

    Vector3[] Accels; //List of accelerations
    int deltaAccelPtr; //Index in above list

    int numAccels = 4; //Max number of acceleration values in list
    public float attackPower;

    public int health = 10;

    public float AttackThreshold = 400f; //Acceleration threshold to be considered a deliberate attack (attackPower > AttackThreshold to attack)
    public float AttackCooldown = 1f; //Seconds to cooldown all attacks

    /// <summary>
    /// Starting past AttackCooldown lets the first attack fire at once.
    /// </summary>
    private float timeSinceAttack = 100f; //Time tingce last attack (make it past cooldown phase by default)
		
    // Use this for initialization
    void Start () {

        arduinoHandler = GameObject.FindGameObjectWithTag("ArduinoHandler").GetComponent<ArduinoHandler>();
        Accels = new Vector3[numAccels];
        for (int i = 0; i < numAccels; i++) //We keep track of previous couple of acceleration values so that we will only count deliberate movements
        {
            Accels[i] = Vector3.zero;
        }
    }

    public void init()
    { //Set starting health for led patterns
        // Sweeps health 0 up to 10, back to 0, then up to 10, sending each step to the LEDs. It
        // ends at 10.
        for (int i = 0; i <= 10; i++)
        {
            health = i;
            updateHealth();
        }

        for (int i = 10; i >= 0; i--)
        {
            health = i;
            updateHealth();
        }

        for (int i = 0; i <= 10; i++)
        {
            health = i;
            updateHealth();
        }
    }
				
	// Update is called once per frame
	void Update () {
        timeSinceAttack += Time.deltaTime; //Update Time

        UpdateAcceleration(); //Update acceleration list
        CheckForAttack(); //Attack if nunchuck has jolted
        UpdateRotation(); //Update sword vertices based on gyro

        updateHealth(); //Led display


        if (health <= 0)
        {
        }
	}

    void UpdateAcceleration()
    {
        //Save accel values from the arduino handler (nunchuck)
        Vector3 newValues = new Vector3(arduinoHandler.Nunchuck.AccelX,
            							arduinoHandler.Nunchuck.AccelY,
            							arduinoHandler.Nunchuck.AccelZ);

        //Remove oldest value
        deltaAccelPtr++;
        if (deltaAccelPtr >= Accels.Length)
        {
            deltaAccelPtr = 0;
        }
            
        Accels[deltaAccelPtr] = newValues;
    }

    void CheckForAttack()
    {
        if (health <= 0)
        {
            return;
        }
        Vector3 delta = Vector3.zero;
        // The differences cancel pairwise, so delta equals Accels[3] minus Accels[0] by array
        // slot, whichever of those is newer.
        for (int i = 1; i < Accels.Length; i++)
        {
            delta += Accels[i] - Accels[i - 1];
        }

        attackPower = Mathf.Abs(delta.magnitude);
        if (attackPower == 0 && Time.timeSinceLevelLoad > 10f) //No motion detected.... disconnected?
        {
        }
        // Needs both the cooldown to have passed and a jolt over AttackThreshold. For example, a
        // change of 500 in one axis passes the default 400.
        if (timeSinceAttack > AttackCooldown && Mathf.Abs(delta.magnitude) > AttackThreshold)
        { //If we ARE attacking!
            timeSinceAttack = 0; //Reset time since last attack
            Attack(); //Fire attack FAAAARTHER
        }
    }

    void UpdateRotation() 
    {
        // Gyro values of 15 or less are ignored. Larger values turn the player gyroVal degrees per
        // second about z.
        if (Mathf.Abs(arduinoHandler.gyroVal) > 15)
        {
            transform.Rotate(0, 0, arduinoHandler.gyroVal * Time.deltaTime); //Rotate player
        }
    }

    void OnCollisionEnter(Collision collision)  //Check for monster collisions
    {
        if (health <= 0)
        {
            return; 
        }
        if (collision.collider.tag == "Monster")
        {
            Monster monster = collision.collider.GetComponent<Monster>();
            // Health can go below 0, which is why the checks use <= 0 rather than == 0.
            health -= monster.damageDone;

            arduinoHandler.PlayerDamaged(); //Receive signal to flash some lights on arduino to signify a player has been hurt

            updateHealth();

            monster.Kill();
        }
    }

    void OnTriggerEnter(Collider other) //Trigger monster collisions (if we are using a trigger, we need this and the function above)
    {
        if (health <= 0)
        {
            return;
        }
        if (other.tag == "Monster")
        {
            Monster monster = other.GetComponent<Monster>();
            health -= monster.damageDone;

            arduinoHandler.PlayerDamaged(); 

            updateHealth();

            monster.Kill();
        }
    }

    void updateHealth() //Update the leds and 7-segment display to match our current health value
    {
        byte bits = 0;
        // Bits 0 to 7 are set for each health point up to 8. Health 5 gives 0b00011111 = 31, and 8
        // or more gives 255.
        for (int i = 1; i < 9; i++)
        {
            if (health >= i)
            {
                bits = (byte)(bits | (int)Mathf.Pow(2, i-1));
            }
        }

        bool hp9 = false;
        bool hp10 = false;

        if (health >= 9)
        {
            hp9 = true;
        }

        if (health >= 10)
        {
            hp10 = true;
        }

        arduinoHandler.WriteHealth(bits, hp9, hp10); //Arduino handler writes our new data to arduino
    }

    public void Attack()
    {
        MonsterSpawner spawner = GameObject.FindWithTag("MonsterSpawner").GetComponent<MonsterSpawner>();Vector3 originalEuler = transform.eulerAngles; //Save our current rotation so we don't get a bunch of sh*t we don't want

        foreach (Monster monster in spawner.monsters) //For each monster...
        {
            float myAngle = Vector3.Angle(transform.up, monster.transform.position - this.transform.position); //Find angle to that monster
            // Vector3.Angle returns 0 to 180, so this keeps monsters within 45 degrees either side
            // of transform.up.
            if (myAngle <= (attackConeAngle / 2) && myAngle >= (0-(attackConeAngle/2))) //if its the angle that our sword can reach
            {
                if ((transform.position - monster.transform.position).magnitude <= maxAttackDistance) { //...IF THE MONSTER ISN'T TOO FAR
                    monster.dieNextTick = true; //MURDER! AUUUGH! AUUUUUUUUGH!                    
                    arduinoHandler.MonsterKilled();
                }
            }
        }


        transform.Rotate(transform.forward, attackConeAngle / 2); //Rotate us to face the endpoint of our sword so we can do some vector math to get my endpoints (i hope it works)

        Vector3 firstLineEnd = transform.position + (transform.up * maxAttackDistance ); //Do some math to get the endpoint (i think it works)

        // The rotation is restored before the second turn, so both edges are measured from the
        // same heading. 360 - 45 gives the opposite 45-degree edge.
        transform.eulerAngles = originalEuler;
        transform.Rotate(transform.forward, 360 - (attackConeAngle / 2));

        Vector3 secondLineEnd = transform.position + (transform.up * maxAttackDistance); //sweet wizardry

        transform.eulerAngles = originalEuler;

        attackData.Add(new PlayerAttackData(firstLineEnd, secondLineEnd, Time.time)); //Draw shape where we attacked
    }

    public List<PlayerAttackData> attackData = new List<PlayerAttackData>();

    static float maxAttackDistance = 5f;
    static float attackConeAngle = 90f;
    static float drawConeTime = 1;
    void OnDrawGizmos() {
        // Removes entries older than drawConeTime (1 s) before drawing, so each cone shows for
        // about one second.
        attackData.RemoveAll(TimeElapsed); //Temporarily draw cone (until drawConeTime has passed since attack)
        Player player = GameObject.FindWithTag("Player").GetComponent<Player>();
        foreach (PlayerAttackData data in attackData)
        {
            Gizmos.color = Color.yellow;
            Gizmos.DrawLine(player.transform.position, data.firstLineEnd);
            Gizmos.DrawLine(player.transform.position, data.secondLineEnd);
        }
    }

    static private bool TimeElapsed(PlayerAttackData data) 
    { //Function to use with removeAll on attack data
        if (Time.time - data.startTime >= drawConeTime)
        {
            return true;
        }
        return false;
    }

    void OnGUI()
    {
        GUI.Box(new Rect(10, 10, 150, 60), "Time Elapsed: " + Mathf.Ceil(Time.timeSinceLevelLoad) + "\nHealth: " + health);
    }
}
///////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////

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
