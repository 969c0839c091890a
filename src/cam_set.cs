/*
 * A behaviour with two Vector3 fields and one GameObject reference.
 */
using UnityEngine;

public class cam_set : MonoBehaviour
{
	public Vector3 act_ver;
	public Vector3 tag_ver;
	public GameObject now_cam_obj;
}
