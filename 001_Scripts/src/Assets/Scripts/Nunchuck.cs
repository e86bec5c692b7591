/*
 * Serializable record of one controller reading: joystick, accelerometer and two buttons.
 */
using UnityEngine;

[System.Serializable]
public class Nunchuck {
	//Joystick
	public int JoyX; 
	public int JoyY;
	
	//Accelerometer
	public int AccelX;
	public int AccelY;
	public int AccelZ;
	
	//Buttons
	public bool ButtonC;
	public bool ButtonZ;
}
