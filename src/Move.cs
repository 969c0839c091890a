/*
 * A behaviour holding two vectors, a wait count and three integer flags.
 */
using UnityEngine;

public class Move : MonoBehaviour
{
	public Vector3 trigger;
	public Vector3 target;
	public int wait;
	public int worldFlg;
	public int drainFlg;
	public int bothTagflg;
}
