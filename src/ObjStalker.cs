/*
 * A behaviour that holds a single GameObject reference, tag_obj, and nothing else.
 */
using UnityEngine;

public class ObjStalker : MonoBehaviour
{
	public GameObject tag_obj;
}
