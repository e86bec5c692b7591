/*
 * Talks to a microcontroller over a serial port at 9600 baud, 8 data bits, no parity and one stop
 * bit. Each frame it may send a six-byte motor packet: an 'M' followed by five intensity bytes
 * copied from motorvals, which other components fill. It then polls twice, writing 'N' and then
 * 'G' and reading one text line for each, to refresh Nunchuck and turnVal. Each read blocks until
 * a newline arrives or the 100 ms timeout ends.
 */
using UnityEngine;
using System;
using System.IO.Ports;

public class ArduinoHandler : MonoBehaviour
{
    SerialPort arduinoPort;
    public int COMPort = 8;

    public int[] motorvals;
    byte[] motorData;
    /// <summary>
    /// Starts negative, so the first timed packet waits for 2.1 seconds of accumulated time after
    /// the startup phase.
    /// </summary>
    float timeSinceUpdate = -2;
    float updateFreq = 0.1f;

    public Nunchuck Nunchuck;
    public int turnVal;

    void Start()
    {
        arduinoPort = new SerialPort("COM" + COMPort, 9600, Parity.None, 8, StopBits.One);
        arduinoPort.Open();
		arduinoPort.WriteTimeout = 300;
		arduinoPort.ReadTimeout = 100;
        motorvals = new int[5];
        motorData = new byte[6];
        motorData[0] = (byte)'M';

        Nunchuck = new Nunchuck();
    }

    void OnDestroy()
    {
        if (arduinoPort != null)
        {
            arduinoPort.Close();
        }
    }

    void Update()
    {
		Player player = GameObject.FindWithTag("Player").GetComponent<Player>();
		

        if (Time.time < 0.5f)
        {
            // For the first half second, every motor is sent 255.
            arduinoPort.Write(new byte[6] { (byte)'M', 255, 255, 255, 255, 255 }, 0, motorData.Length);
        }
        else
        {
            timeSinceUpdate += Time.deltaTime;
            if (timeSinceUpdate > updateFreq)
            {
                for (int i = 0; i < motorvals.Length; i++)
                {
                    // Slot 0 holds the 'M' header, so motor i goes to byte i+1.
                    motorData[i + 1] = (byte)motorvals[i];
                }
                arduinoPort.Write(motorData, 0, motorData.Length);
                timeSinceUpdate = 0;
            }
        }

        UpdateNunchuck();
        UpdateGyro();
    }

    void UpdateNunchuck()
    {
        // Dropping stale input makes the next line read the reply to this request.
        arduinoPort.DiscardInBuffer();
        arduinoPort.Write("N");
        string str = arduinoPort.ReadLine();

        if (str != null)
        {
            string[] vals = str.Split(',');
            if (vals.Length >= 7)
            {
                Nunchuck.JoyX = int.Parse(vals[0]);
                Nunchuck.JoyY = int.Parse(vals[1]);
                Nunchuck.AccelX = int.Parse(vals[2]);
                Nunchuck.AccelY = int.Parse(vals[3]);
                Nunchuck.AccelZ = int.Parse(vals[4]);
                Nunchuck.ButtonZ = int.Parse(vals[5]) == 0;
                Nunchuck.ButtonC = int.Parse(vals[6]) == 0;
            }
        }
    }

    void UpdateGyro()
    {
        arduinoPort.DiscardInBuffer();
        arduinoPort.Write("G");
        string yAxis = arduinoPort.ReadLine();
        turnVal = int.Parse(yAxis);
    }
}
