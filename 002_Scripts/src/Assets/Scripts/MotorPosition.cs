using UnityEngine;

public class MotorPosition : MonoBehaviour {


    /// <summary>
    /// Draws a 0.5-radius wire sphere so each motor position shows in the Scene view.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(transform.position, 0.5f);
    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
