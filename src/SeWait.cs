/*
 * A behaviour holding a float volume, set_vol, and an integer wait, pro_wait.
 */
using UnityEngine;

public class SeWait : MonoBehaviour
{
	public float set_vol;
	public int pro_wait;
}
