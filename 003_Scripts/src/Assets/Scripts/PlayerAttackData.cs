/*
 * Stores one attack cone's two edge endpoints and its Time.time start, so Player can draw the cone
 * until it expires.
 */
using UnityEngine;

public class PlayerAttackData {

	public Vector3 firstLineEnd;
	public Vector3 secondLineEnd;
	public float startTime;

	public PlayerAttackData (Vector3 pFirstLineEnd, Vector3 pSecondLineEnd, float pStartTime)
	{
		firstLineEnd = pFirstLineEnd;
		secondLineEnd = pSecondLineEnd;
		startTime = pStartTime;
	}
}
