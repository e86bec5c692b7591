/*
 * Runs a request-reply exchange with a microcontroller over one serial port. Each frame it may
 * send a motor packet, then requests nunchuck data and then a gyro turn value, blocking on each
 * reply line. MotorManager fills motorvals, and Player reads Nunchuck and turnVal.
 */
using UnityEngine;
using System.IO.Ports;
using System;

public class ArduinoHandler : MonoBehaviour {

	private SerialPort arduinoPort;
	public int COMPort = 8;

	public int[] motorvals;
	private byte[] motorData;

	private float timeSinceUpdate = -2.0f;
	private float updateFreq = 0.100f;

	public Nunchuck Nunchuck;

	public int turnVal = 0;

	// Use this for initialization
	void Start () {
		arduinoPort = new SerialPort("COM" + COMPort, 9600, Parity.None, 8, StopBits.One);
		arduinoPort.Open ();
		arduinoPort.WriteTimeout = 300;
		arduinoPort.ReadTimeout = 100;

		motorvals = new int[5];
		// A fixed header byte followed by one byte per motor; slots 1 to 5 are refilled from
		// motorvals before each send.
		motorData = new byte[]{ 0x4D, 0, 0, 0, 0, 0 };

		Nunchuck = new Nunchuck ();
	}

	void OnDestroy () {
		if (arduinoPort != null) {
			arduinoPort.Close ();
		}
	}
	
	// Update is called once per frame
	void Update () {

		Player player = GameObject.FindWithTag ("Player").GetComponent<Player> ();
		if (Time.time < 0.5) {
			arduinoPort.Write (new byte[] {0x4D,255,255,255,255,255}, 0, motorData.Length);
		} else {
			// Starting at -2 delays the first regular packet by about 2.1 s; after that, packets
			// go out at most every 0.1 s.
			timeSinceUpdate += Time.deltaTime;
			if (timeSinceUpdate > updateFreq) {
				for (int i = 0; i < motorvals.Length; ++i) {
					motorData [i + 1] = (byte)motorvals [i];
				}

				arduinoPort.Write(motorData, 0, motorData.Length);

				timeSinceUpdate = 0.0f;
			}
		}
		UpdateNunchuck ();
		UpdateGyro ();
	}

	void UpdateNunchuck() {
		
		// Discarding first keeps stale bytes out of this reply.
		arduinoPort.DiscardInBuffer ();
		arduinoPort.Write ("N");
		string data = arduinoPort.ReadLine ();
		if (data == null) {
			return;
		}

		string[] vals = data.Split (',');
		if (vals.Length < 7) {
			return;
		}

		Nunchuck.JoyX = int.Parse (vals [0]);
		Nunchuck.JoyY = int.Parse (vals [1]);
		Nunchuck.AccelX = int.Parse (vals [2]);
		Nunchuck.AccelY = int.Parse (vals [3]);
		Nunchuck.AccelZ = int.Parse (vals [4]);
		// A button reads as pressed when its field is 0.
		Nunchuck.ButtonZ = int.Parse (vals [5]) == 0;
		Nunchuck.ButtonC = int.Parse (vals [6]) == 0;
	}

	void UpdateGyro() {
		arduinoPort.DiscardInBuffer ();
		arduinoPort.Write ("G");
		string data = arduinoPort.ReadLine ();

		turnVal = int.Parse (data);
	}
}
