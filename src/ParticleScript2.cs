/*
 * Spawns a prefab loaded from Resources by path and fits it to a battle scene: it mirrors,
 * rotates, moves and scales the clone, puts it and every child on the game system's camera layer,
 * and sets audio volume. make_particle2 then looks up helper components on the clone and its
 * children, stores each in a field, and calls the matching private setter, which adds the caller's
 * position vectors to that component's own offsets. Each setter reads only the field filled just
 * before its call, so the fields hold whatever the last spawn found. When mo_flg is false, the
 * root's motion helpers are disabled instead of offset.
 */
using UnityEngine;
using System;

public class ParticleScript2 : MonoBehaviour 
{
    /// <summary>
    /// make_particle2 fills each of these from the current clone right before using it, and none is
    /// cleared between calls.
    /// </summary>
    private Move jsScript;
    private SeWait jsScript3;
	private chr_mov jsScript2;
    private LookAt js_LookAt;
	private motion m_cmp;
	private chr_rot r_cmp;
	private chr_scale s_cmp;
	private cam_set c_cmp;
	private cam_set2 c_cmp2;
	private ObjStalker obj_sta;

    // Use this for initialization
    private void Start()
    {

    }

    /// <summary>
    /// Shifts each chr_mov entry by a vector picked by that entry's mode: 0 adds tag2, 3 adds tag,
    /// 1 and 2 add a row of pos chosen from the area stored in slot mode - 1, and 5 adds the vector
    /// btl_chr_ippo_temae_get returns; modes 1, 2 and 5 do nothing when mode is 0.
    /// </summary>
    private void obj_mov_set(Vector3 tag, Vector3 tag2, int mode)
    {
		int i, j, k;
		int leng;
		// Rows come in groups of three; mode 2 reads only rows whose index is a multiple of three,
		// and mode 1 reads only rows 0 to 2.
		float[,] pos = new float [,] { 
			{-4.75f,0.52f,-6.9f},
				{-4.45f,-1.18f,6.9f},
				{-4.45f,-1.18f,6.9f},
			{-2.65f,0.52f,-6.9f},
				{-2.35f,-1.18f,6.9f},
				{-2.35f,-1.18f,6.9f},
			{-2.35f,0.52f,-6.9f},
				{-2.35f,-1.18f,6.9f},
				{-2.35f,-1.18f,6.9f},
			{-4.6f,0.12f,-6.9f},
				{-4.5f,-1.38f,6.9f},
				{-4.5f,-1.18f,6.9f},
			{-2.2f,0.12f,-6.9f},
				{-2.1f,-1.38f,6.9f},
				{-2.1f,-1.18f,6.9f},
			{-2.1f,0.12f,-6.9f},
				{-2.1f,-1.38f,6.9f},
				{-2.1f,-1.18f,6.9f},
			{-3.72f,0.22f,-6.9f},
				{-3.12f,-1.18f,6.9f},
				{-3.12f,-1.18f,6.9f},
			{-3.72f,0.12f,-6.9f},
				{-3.12f,-1.18f,6.9f},
				{-3.12f,-1.18f,6.9f},
			{-3.72f,0.12f,-6.9f},
				{-3.12f,-1.18f,6.9f},
				{-3.12f,-1.18f,6.9f},
			{-3.72f,-1.43f,-6.9f},
				{-3.12f,-1.43f,-6.9f},
				{-3.12f,-1.43f,-6.9f},
			{-3.72f,-1.43f,-3.9f},
				{-3.12f,-1.43f,-3.9f},
				{-3.12f,-1.43f,-3.9f},
			{-3.72f,-1.43f,-3.9f},
				{-3.12f,-1.43f,-3.9f},
				{-3.12f,-1.43f,-3.9f},
			{-2.3f,-1.48f,0.0f},
				{-2.3f,-1.48f,0.0f},
				{-2.3f,-1.48f,0.0f},
			{-2.3f,-1.48f,0.0f},
				{-2.3f,-1.48f,0.0f},
				{-2.3f,-1.48f,0.0f},
			{-2.3f,-1.48f,0.0f},
				{-2.3f,-1.48f,0.0f},
				{-2.3f,-1.48f,0.0f},
			{-4.6f,-0.8f,-6.9f},
				{-2.8f,-2.0f,-6.9f},
				{-2.8f,-2.0f,-6.9f},
			{-3.4f,-2.3f,-6.9f},
				{-2.8f,-1.75f,-6.9f},
				{-2.8f,-1.75f,-6.9f},
			{-2.4f,-2.0f,-6.9f},
				{-2.4f,-2.0f,-6.9f},
				{-2.4f,-2.0f,-6.9f},
		};

		leng = jsScript2.mv_dat.Length;

		for(i = 0; i < leng; i++)
		{
			if(jsScript2.mv_dat[i].mode == 0)
			{
				jsScript2.mv_dat[i].x += tag2.x;
				jsScript2.mv_dat[i].y += tag2.y;
				jsScript2.mv_dat[i].z += tag2.z;
			}
			else if(jsScript2.mv_dat[i].mode == 2)
			{
				if(mode > 0)
				{
					if(Glb.Wk.game_system.gameLibWork.btl_chr_area[mode - 1] >= 6)
					{
						// Example: area 10 gives (4 / 3) * 3 = 3, so row 3; areas below 6 are
						// skipped by the check above.
						j = ((Glb.Wk.game_system.gameLibWork.btl_chr_area[mode - 1] - 6) / 3) * 3;
						jsScript2.mv_dat[i].x += pos[j,0];
						jsScript2.mv_dat[i].y += pos[j,1];
						jsScript2.mv_dat[i].z += pos[j,2];
					}
				}
			}
			else if(jsScript2.mv_dat[i].mode == 1)
			{
				if(mode > 0)
				{
					if(Glb.Wk.game_system.gameLibWork.btl_chr_area[mode - 1] >= 6)
					{
						// Example: area 10 gives 4 % 3 = 1, so row 1.
						k = (Glb.Wk.game_system.gameLibWork.btl_chr_area[mode - 1] - 6) % 3;
						jsScript2.mv_dat[i].x += pos[k,0];
						jsScript2.mv_dat[i].y += pos[k,1];
						jsScript2.mv_dat[i].z += pos[k,2];
					}
				}
			}
			else if(jsScript2.mv_dat[i].mode == 3)
			{
				jsScript2.mv_dat[i].x += tag.x;
				jsScript2.mv_dat[i].y += tag.y;
				jsScript2.mv_dat[i].z += tag.z;
			}
			else if(jsScript2.mv_dat[i].mode == 5)
			{
				if(mode > 0)
				{
					// tag2 is reassigned here, so later mode 0 or mode 5 entries in this same loop
					// start from the returned vector, not the argument.
					tag2 = Glb.Wk.game_system.btl_chr_ippo_temae_get(Glb.Wk.game_system.gameLibWork,tag2, mode - 1);
					jsScript2.mv_dat[i].x += tag2.x;
					jsScript2.mv_dat[i].y += tag2.y;
					jsScript2.mv_dat[i].z += tag2.z;
				}
			}
		}
    }


    /// <summary>
    /// Passes the volume to SeWait and delays its play by the game system's req_efe_delay.
    /// </summary>
    private void se_wait_set(float vol)
    {
        jsScript3.set_vol = vol;
        jsScript3.pro_wait = Glb.Wk.game_system.req_efe_delay;
    }

    private void mov_set(Vector3 tag, Vector3 tag2)
    {
        // With bothTagflg set, trigger and target move together by one vector, tag2 when drainFlg
        // is 0 and tag otherwise; without it, trigger follows tag and target follows tag2.
        if (jsScript.bothTagflg != 0)
        {
            if(jsScript.drainFlg == 0)
            {
                jsScript.trigger += tag2;
                jsScript.target  += tag2;
            }
            else
            {
                jsScript.trigger += tag;
                jsScript.target += tag;
            }
        }
        else
        {
            jsScript.trigger += tag;
            jsScript.target  += tag2;
        }
        // The wait grows by req_efe_delay on every call, whichever branch ran.
        jsScript.wait += Glb.Wk.game_system.req_efe_delay;
    }

    private void look_at_set(Vector3 tag2)
    {
        js_LookAt.trigger += tag2;
    }

    /// <summary>
    /// Offsets both of the camera helper's points and hands it the game system's gcam_kp;
    /// PlayParticle sets gcam_kp before its effects fire.
    /// </summary>
    private void obj_cam_set(Vector3 tag,Vector3 tag2)
    {
		c_cmp.act_ver += tag;
		c_cmp.tag_ver += tag2;
		c_cmp.now_cam_obj = Glb.Wk.game_system.gcam_kp;
    }

    /// <summary>
    /// Same steps as obj_cam_set, applied to cam_set2.
    /// </summary>
    private void obj_cam_set2(Vector3 tag, Vector3 tag2)
    {
        c_cmp2.act_ver += tag;
        c_cmp2.tag_ver += tag2;
        c_cmp2.now_cam_obj = Glb.Wk.game_system.gcam_kp;
    }

    // name is "efe/ef500.u3d" or "efe/ef500"
    // vol: 0->me    0~1
    public void make_particle2(String fname, float x, float y, float z,
		float sx, float sy, float sz, float rot_y, float x_vec,
		Vector3 tag, Vector3 tag2, Vector3 mvec,float vol, String par_name,int mode,bool mo_flg)
    {
        // The vectors reach components differently: Move gets tag and mvec through mov_set, LookAt
        // gets tag2, and chr_mov and the camera helpers get tag and tag2.
        int i;
        Transform[] subTrans;
        AudioSource sound_source;

        // A null load skips all setup and instead lowers req_efe_idx in the else branch at the
        // end.
        GameObject obj = (GameObject)Resources.Load(fname);
        // Without mo_flg the effect is silent: vol becomes 0 before any AudioSource or SeWait sees
        // it.
        if (!mo_flg)
        {
            vol = 0;
        }
        if (obj != null)
        {
            obj = (GameObject)Instantiate(obj);

            // Only the prefab's own x is scaled by x_vec, so -1 mirrors it across x = 0; example:
            // a prefab at x 2 starts at -2.
            obj.transform.position = new Vector3(obj.transform.position.x * x_vec,
                                                obj.transform.position.y,
					                                   obj.transform.position.z);
			
			// Rotates in place about world Y, then moves by (x, y, z) in world space; localScale
			// is multiplied, so the prefab's scale stays the base.
			obj.transform.Rotate(new Vector3(0,rot_y,0),Space.World);
			obj.transform.Translate(new Vector3(x,y,z),Space.World);
			obj.transform.localScale = new Vector3(obj.transform.localScale.x * sx,
                                                  obj.transform.localScale.y * sy,
					                                     obj.transform.localScale.z * sz);

			
			obj.layer = Glb.Wk.game_system.cam_layer;
            // Any name other than "2D" is pushed 5 units along z and held at 30 at most; example:
            // z 27 becomes 32, then 30. A "2D" effect also keeps its clone name.
            if (par_name != "2D")
            {
                float next_z;
                next_z = obj.transform.position.z + 5.0f;
                if(next_z > 30.0f)
                {
                    next_z = 30.0f;
                }
				obj.transform.position = new Vector3(obj.transform.position.x,
	                    obj.transform.position.y,next_z);
			
				// An empty par_name keeps Unity's clone name.
				if (par_name != String.Empty) obj.name = par_name;
			}

            //--------------------------------
            // SeWaitスクリプトタック付き
            //--------------------------------
            // SE 再生のwait処理
            jsScript3 = (SeWait)obj.GetComponent("SeWait");
            // SeWait on the root takes over volume: while it is present, no AudioSource on the
            // root or its children is set directly.
            if (jsScript3 != null)
            {
                se_wait_set(vol);
            }
            sound_source = obj.GetComponent<AudioSource>();
            if (sound_source != null && jsScript3 == null)
            {
                sound_source.volume = vol;
            }
            // GetComponentsInChildren includes the root itself, so the root also gets its layer
            // and its Move and LookAt handling in this loop.
            subTrans = obj.GetComponentsInChildren<Transform>();
            for (i = 0; i < subTrans.Length; i++)
            {
                subTrans[i].gameObject.layer = Glb.Wk.game_system.cam_layer;
                sound_source = subTrans[i].gameObject.GetComponent<AudioSource>();
                if (sound_source != null && jsScript3 == null)
                {
                    sound_source.volume = vol;
                }
                jsScript = (Move)subTrans[i].gameObject.GetComponent("Move");
                if (jsScript != null)
                {
                    // worldFlg 0 passes mvec, not tag2, as mov_set's second vector.
                    if (jsScript.worldFlg == 0)
                    {
                        mov_set(tag, mvec);
                    }
                    else if (jsScript.worldFlg == 2)
                    {
                        if(jsScript.drainFlg == 0)
                        {
                            jsScript.trigger += tag;
                        }
                        else
                        {
                            jsScript.target += tag;
                        }
                    }
                    else
                    {
                        // Other worldFlg values add only parts of the spawn point: y when either x
                        // is nonzero, else x when either y is nonzero, and z in every case;
                        // example: trigger (1, 0, 0) with y 2 gains 2 on y and z on z.
                        if (jsScript.trigger.x != 0 || jsScript.target.x != 0)
                        {
                            jsScript.trigger.y += y;
                            jsScript.target.y += y;
                        }
                        else if (jsScript.trigger.y != 0 || jsScript.target.y != 0)
                        {
                            jsScript.trigger.x += x;
                            jsScript.target.x += x;
                        }
                        jsScript.trigger.z += z;
                        jsScript.target.z += z;
                    }
                }
                js_LookAt = (LookAt)subTrans[i].gameObject.GetComponent("LookAt");
                if (js_LookAt != null)
                {
                    look_at_set(tag2);
                }
            }
            // These are read from the root only, unlike Move and LookAt.
            jsScript2 = (chr_mov)obj.GetComponent("chr_mov");
            c_cmp = (cam_set)obj.GetComponent("cam_set");
            c_cmp2 = (cam_set2)obj.GetComponent("cam_set2");
			obj_sta = (ObjStalker)obj.GetComponent("ObjStalker");

            // Without mo_flg the motion helpers are switched off and left unshifted.
            if (!mo_flg)
            {
                if (jsScript2 != null)
                {
                    jsScript2.enabled = false;
                }
                m_cmp = (motion)obj.GetComponent("motion");
                if (m_cmp != null)
                {
                    m_cmp.enabled = false;
                }
                r_cmp = (chr_rot)obj.GetComponent("chr_rot");
                if (r_cmp != null)
                {
                    r_cmp.enabled = false;
                }
                if (c_cmp != null)
                {
                    c_cmp.enabled = false;
                }
                if (c_cmp2 != null)
                {
                    c_cmp2.enabled = false;
                }
                s_cmp = (chr_scale)obj.GetComponent("chr_scale");
                if (s_cmp != null)
                {
                    s_cmp.enabled = false;
                }
			}
            else
            {
				// With mo_flg the root's helpers are offset, and obj_sta is pointed at the game
				// system's current acting object.
				if (jsScript2 != null)
				{
					obj_mov_set(tag,tag2,mode);
				}
                if (c_cmp != null)
                {
                    obj_cam_set(tag,tag2);
                }
                if (c_cmp2 != null)
                {
                    obj_cam_set2(tag, tag2);
                }
				if(obj_sta != null)
				{
					obj_sta.tag_obj = Glb.Wk.game_system.now_act_ply_obj;
				}
            }
        }
        else
        {
            // A failed load is recorded by stepping the game system's request index back by one.
            Glb.Wk.game_system.req_efe_idx--;
        }
    }
    
    /// <summary>
    /// Clones the named resource as is, with none of the placement, layer, volume or component
    /// setup that make_particle2 does.
    /// </summary>
    public GameObject particle_obj_req(String fname)
    {
        return (GameObject)Instantiate(Resources.Load(fname));
    }

    // Update is called once per frame
    private void Update()
    {
	}
}
