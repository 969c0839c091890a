/*
 * A behaviour with one public Vector3 field, trigger, and no methods.
 */
using UnityEngine;

public class LookAt : MonoBehaviour
{
	public Vector3 trigger;
}
