/*
 * Latest parsed controller readings; Serializable so Unity's inspector can show them.
 */
using UnityEngine;

[System.Serializable]
public class Nunchuck
{
    public int JoyX;
    public int JoyY;
    public int AccelX;
    public int AccelY;
    public int AccelZ;

    public bool ButtonC = false;
    public bool ButtonZ = false;

}
