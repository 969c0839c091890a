/*
 * Static six-slot tables shared program-wide: one GameObject and one name per slot.
 */
using UnityEngine;

public static class GSYS
{
	public static GameObject[] cobj_data_obj = new GameObject[6];	//キャラ枠ごとのオブジェクト
	public static string[] cobj_ply_motion_name = new string[6];	//キャラ枠ごとのモーション名
}
