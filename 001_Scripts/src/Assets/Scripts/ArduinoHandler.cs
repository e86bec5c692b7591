using UnityEngine;
using System.IO.Ports;

public class ArduinoHandler : MonoBehaviour {

    SerialPort arduinoPort;

    public int[] motorvals;
    byte[] motorData;

    public int COMPort = 4; //Port number for shield on arduino
    public Nunchuck Nunchuck; //Get accelerometer data from nunchuck which is attached to arduino shield here

    public int gyroVal; //Current gyro value with accelerometer data

    public int expectedData; //Data from previous read that we are waiting for

    bool playerDead; //Is player dead? Reset game
    Player player; //Player reference

    int count; //Pattern for leds when health is 0
    bool up = true; //pattern for leds when health is 0

    /// <summary>
    /// Starting at -2 delays the first motor write until 2.1 s of accumulated time after the flash
    /// phase, so about 2.6 s after start.
    /// </summary>
    float timeSinceMotorUpdate = -2.0f; //Time since motor speeds were updated
    float motorUpdateFreq = 0.1f; //How often motor speeds are updated (seconds)

    /// <summary>
    /// Starting at -2 delays the first poll until about 2.05 s after start.
    /// </summary>
    float timeSinceInputUpdate = -2.0f; //Time since last input update
    float inputUpdateFreq = 0.05f; //How often input is updated (how often the game reads from accelerometer)

    float playerDeathTime = -1; //Time of player death. Game won't restart until 5 seconds after this time

    void Start()
    {
        // The port name is built from COMPort, so the default 4 opens "COM4" at 9600 baud, 8 data
        // bits, no parity, one stop bit.
        arduinoPort = new SerialPort("COM" + COMPort, 9600, Parity.None, 8, StopBits.One);
        arduinoPort.Open();
        arduinoPort.Close();
        arduinoPort.Open();
        arduinoPort.WriteTimeout = 300;
        arduinoPort.ReadTimeout = 100;

        motorvals = new int[5]; //Store motor values for each ball for controller
        // Packet layout is 'M' then one byte per motor, so motorvals[i] goes to byte i + 1 and
        // there are five motors.
        motorData = new byte[] { (byte)'M', 0x00, 0x00, 0x00, 0x00, 0x00 }; //Same as before, 'M' followed by values. every write, write it in the same list, so we don't have to reinitialize it

        Nunchuck = new Nunchuck(); //Nunchuck object to receive data from the nunchuck

        player = GameObject.FindWithTag("Player").GetComponent<Player>(); //Reference to our player
        player.init(); //Run the led pattern and end at max health
    }

    void OnDestroy()
    { //Level unloads or play stops: let go of the port, so it can be opened again
        if (arduinoPort != null)
        {
            arduinoPort.Close();
        }
    }

    void Update()
    {
        // Once health reaches 0 this returns early, so motor updates and input polling stop and
        // PlayerIsDead does all serial traffic.
        if (player && player.health <= 0) //Player exists and has no health left
        {
            PlayerIsDead();
            return;
        }

        if (Time.time < 0.5f) //Flash motors initially
        {
            arduinoPort.Write(new byte[] { (byte)'M', 0xff, 0xff, 0xff, 0xff, 0xff }, 0, motorData.Length);
        }
        else //After half a second of flashing, we start implementing the vibrations when we need
        {
            timeSinceMotorUpdate += Time.deltaTime;
            if (timeSinceMotorUpdate > motorUpdateFreq) //Update motor when we need to
            {
                for (int i = 0; i < motorvals.Length; i++)
                {
                    // The cast keeps only the low 8 bits, so a value of 256 is sent as 0.
                    motorData[i + 1] = (byte)motorvals[i];
                }
                
                arduinoPort.Write(motorData, 0, motorData.Length);

                timeSinceMotorUpdate = 0.0f; //Reset time
            }
        }

        timeSinceInputUpdate += Time.deltaTime;
        if (timeSinceInputUpdate > inputUpdateFreq) //Update input when we need to
        {
            UpdateAllData();
            timeSinceInputUpdate = 0.0f;
        }

    }

    void UpdateAllData() 
    { //Our function to read accelerometer data and detect shake-damage

        arduinoPort.Write("A"); //Send signal to our Arduino
        // ReadLine waits up to ReadTimeout (100 ms) for a newline and throws TimeoutException if
        // none arrives.
        string retData = arduinoPort.ReadLine(); //Read response

        Debug.Log(retData);
        if ( retData.StartsWith("S") )
        { //"Signal" menas "Restart"
            // A restart signal in the first 2.5 s after a load is skipped and the next line is
            // read instead, so the game does not reload again straight away.
            if (Time.timeSinceLevelLoad > 2.5f)
            {
                arduinoPort.Close();
                Application.LoadLevel(0);
            }
            else
            {
                retData = arduinoPort.ReadLine();
            }
        }

        if (retData.StartsWith("A"))
        { //"A" means "Acceleration Command"
            Debug.Log(retData);
            retData = arduinoPort.ReadLine(); //Get next line
        }

        string[] vals = retData.Split(new char[] { ',' }); //Split into gyro and accelerometer data
        UpdateGyro(vals[0]);
        // This drops the gyro field and its comma, e.g. "12,1,2,3" becomes "1,2,3". A line with no
        // comma makes Remove throw.
        UpdateNunchuck(retData.Remove(0, vals[0].Length + 1));
    }


    void UpdateNunchuck(string retData) { //Read and split accelerometer data
        if (retData != null)
        {
            string[] result = retData.Split(new char[] { ',' });
            if (result.Length >= 7) //Only if we have everything we need
            {
                this.Nunchuck.JoyX = int.Parse(result[0]);
                this.Nunchuck.JoyY = int.Parse(result[1]);
                this.Nunchuck.AccelX = int.Parse(result[2]);
                this.Nunchuck.AccelY = int.Parse(result[3]);
                this.Nunchuck.AccelZ = int.Parse(result[4]);
                // A button field of 0 is read as pressed.
                this.Nunchuck.ButtonZ = int.Parse(result[5]) == 0;
                this.Nunchuck.ButtonC = int.Parse(result[6]) == 0;
            }
        }
    }

    void UpdateGyro(string retData) { //Parse gyro Value to int for gyroscope 
        gyroVal = int.Parse(retData); 
    }

    void ReadMessage() { //Old function; no longer used
        Debug.Log("Reading");
        while (expectedData > 0)
        {
            char header = (char)arduinoPort.ReadChar();
            Debug.Log(header);
            switch (header) {
                case 'S':
                    Debug.Log("S read");
                    arduinoPort.ReadLine();
                    if (Time.timeSinceLevelLoad > 1.5f)
                    {
                        arduinoPort.Close();
                        Application.LoadLevel(0);

                    }
                    break;
                case 'N':
                    Debug.Log("N Read");
                    UpdateNunchuck(arduinoPort.ReadLine());
                    expectedData--;
                    break;
                case 'G':
                    Debug.Log("G Read");
                    UpdateGyro(arduinoPort.ReadLine()); 
                    expectedData--;
                    break;
                default: //Should not happen!
                    Debug.Log("Unknown Message Header: " + header + " / Message: " + arduinoPort.ReadLine());
                    break;
            }
        }
    }

    public void PlayerIsDead() { //What to do if player is dead?
        playerDead = true;

        // Exceptions are dropped, including a write to the port after it was closed above, so this
        // can run every frame without stopping the game.
        try
        {
            if (playerDeathTime < 0) //We have received the signal that player is dead, so that our arduino can flash some lights
            {
                playerDeathTime = Time.time;
                arduinoPort.Write("D");
            }
            // The restart comes 5 s after the first frame at zero health, because playerDeathTime
            // is set only once.
            if (Time.time - playerDeathTime > 5.0f) //Restart after 5 seconds of death
            {
                arduinoPort.Close();
                Application.LoadLevel(1);
            }

            // True for about 0.05 s in every 0.3 s. At 0.61 s, 0.61 % 0.3 = 0.01, so motors get
            // new random speeds.
            if ((Time.time - playerDeathTime) % (0.3f) < 0.05f) //Motors vibrate on player death
            {
                // Byte 1 stays 0, so the first motor is off. Random.Range(0, 255) on ints returns
                // 0 to 254.
                arduinoPort.Write(new byte[] { (byte)'M', 0x00, (byte)Random.Range(0, 255), (byte)Random.Range(0, 255), (byte)Random.Range(0, 255), (byte)Random.Range(0, 255) }, 0, motorData.Length);
            }
        }
        catch { }
    }

    public void WriteHealth(byte shiftLedMask, bool hp9, bool hp10) { //Write health values for 7-segment display and LED's
        if (!playerDead)
        {
            WriteLeds(shiftLedMask, hp9, hp10);
        }
        else
        {
            Debug.Log("DEAD");
            shiftLedMask = 0;
            hp9 = false;
            hp10 = false;
            // count bounces between 0 and 10, one step per call, lighting one position at a time.
            // At 0, Pow gives 0.5, which casts to 0, so no LED is lit.
            if (count == 9)
            { //this is the pattern for health of 0
                hp9 = true;
            } else if (count == 10)
            {
                hp10 = true;
            } else
            {
                // count 1 to 8 lights shift bit count-1; for example, count 3 gives mask 4.
                shiftLedMask |= (byte)Mathf.Pow(2, (count-1));
            }

            if (count == 0)
            {
                up = true;
            } else if (count == 10)
            {
                up = false;
            }

            if (up)
            {
                count += 1;
            } else
            {
                count -= 1;
            }
            WriteLeds(shiftLedMask, hp9, hp10);
        }
    }


    void WriteLeds(byte shiftLedMask, bool hp9, bool hp10) { //Send command to arduino to write leds and 7-segment display
        // Packet is 'L', the shift mask, then 0x0A or 0 for the 9th and 10th health indicators.
        byte[] bytesToSend = new byte[] { (byte)'L', 0x00, 0x00, 0x00 };
        bytesToSend[1] = shiftLedMask;
        if (hp9)
        {
            bytesToSend[2] = 0x0A;
        }
        if (hp10)
        {
            bytesToSend[3] = 0x0A;
        }
        arduinoPort.Write(bytesToSend, 0, bytesToSend.Length);

    }

    public void MonsterKilled()
    { //Receive signal to flash some lights on arduino to signify a monster has been killed with an attack (shake the sword)
        arduinoPort.Write("K");
    }

    public void PlayerDamaged()
    { //Receive signal to flash some lights on arduino to signify a player has been hurt
        arduinoPort.Write("Z");
    }
}
