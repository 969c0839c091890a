using UnityEngine;

public static class Glb
{
	public static class Wk
	{
		public static game_sys game_system = new game_sys();
	}
}

public class game_lib_work
{
	public short[] btl_chr_area = new short[12];	//エリアにいるキャラ　0～5キャラ側、6～モンスター側
}

public class game_sys
{
	public int cam_layer;
	public int end_cam_layer;
	public int req_efe_idx;
	public int req_efe_delay;
	public GameObject gcam;
	public GameObject gcam_kp;
	public float field_of_view;
	public GameObject now_act_ply_obj;
	public byte now_act_ply_obj_idx;
	public string now_ply_motion_name;
	public Vector3 now_act_ply_pos;
	public Vector3 now_act_ply_scale;
	public game_lib_work gameLibWork = new game_lib_work();

	/// <summary>
	/// One step short of pos, on the side that the one in area btl_chr_area[idx] faces: the
	/// characters (areas 0 to 5) face the monsters towards -x, and the monsters face back. The step
	/// is 0.8, from the first monster row (x -5.55) to the first row of obj_mov_set's table (-4.75).
	/// </summary>
	public Vector3 btl_chr_ippo_temae_get(game_lib_work work, Vector3 pos, int idx)
	{
		float step = 0.8f;
		if (work.btl_chr_area[idx] < 6)
		{
			step = -step;
		}
		return new Vector3(pos.x + step, pos.y, pos.z);
	}
}
