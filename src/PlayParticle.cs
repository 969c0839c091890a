/*
 * Plays battle effects chosen by public fields. Pressing Play in OnGUI picks the monster-size row
 * offset, fills the game system's actor, camera and area fields, derives the spawn point from the
 * target area and range flags, and allocates per-step tracking arrays sized by the chain count.
 * Then, on each frame while efe_req_flg is set, Update fires every EffectDat entry of every chain
 * step once its delay has passed, through make_particle2 on the object named Particle2, with the
 * camera layer swapped around each call. The run ends once every step has fired all of its
 * entries.
 */
using UnityEngine;
using System;

[Serializable]
public class class_Range
{
	/// <summary>
	/// OnGUI checks these in the order Tate, Yoko, Zentai and uses only the first that is true;
	/// with none set, the single-target position stays.
	/// </summary>
	public bool Tate;
	public bool Yoko;
	public bool Zentai;
}

/// <summary>
/// Selects the row offset into btl_mon_pos_dat on each Play. Middle is 9, Wide 18, Big 27, TNaga 36
/// and LBoss 45, checked in that order. Small has no branch of its own and gives 0.
/// </summary>
[Serializable]
public class class_EmySize
{
	public bool Small;
	public bool Middle;
	public bool Wide;
	public bool TNaga;
	public bool Big;
	public bool LBoss;
}

[Serializable]
public class class_EffectDat
{
	/// <summary>
	/// Turned into the resource path by three-digit formatting; example: 7 gives "efe/ef007".
	/// </summary>
	public int EffectNo;
	/// <summary>
	/// Delay in frames, divided by GameFPS 60 into seconds; example: 30 means 0.5 s after Play.
	/// </summary>
	public int EffectWait;
}

[Serializable]
public class PlayParticle : MonoBehaviour
{

	//////////////////指定するもの///////////////////

	//エフェクト指定
	public class_EffectDat[]	 EffectDat;//１エフェクトに付き複数も可能

	//領域指定（複数のキャラを指定する場合もしない場合も見る）
	public class_Range Range;

	//発動者群指定
	public bool HatudouChar;	//キャラが発動する場合
	public bool HatudouEnemy;	//モンスターが発動する場合
	/// <summary>
	/// Row in btl_chr_pos_dat, so 0 to 5, when HatudouChar or HatudouEnemy is set; otherwise a row
	/// in btl_mon_pos_dat.
	/// </summary>
	public int HatudouArea;		//発動者エリア

	//狙い群指定（通常攻撃、防御もあるがどちらもターゲットエリアを見る）
	public bool TargetChar;		//キャラの場合
	public bool TargetEnemy;	//モンスターの場合
	public class_EmySize EmySize;//モンスターサイズ
	/// <summary>
	/// Row in btl_chr_pos_dat for character targets, or in btl_mon_pos_dat after mon_idx_ofs is
	/// added for monster targets.
	/// </summary>
	public int TragetArea;		//領域指定

	//連撃指定
	public bool Rengeki;		//trueなら連撃するかカウントで上限とる
	/// <summary>
	/// Number of chain steps when Rengeki is true; without Rengeki, one step is used.
	/// </summary>
	public int RengekiKaisuu;
	/// <summary>
	/// Extra frames per step: step j waits j * RengekiKannkaku frames on top of each entry's
	/// EffectWait.
	/// </summary>
	public int RengekiKannkaku;

	/// <summary>
	/// Put into game_system.cam_layer for each spawn, then restored.
	/// </summary>
	public int CameraLayer;
	//ゲームから引用

	////////////ゲームから参考に引用した部分///////
	private int GameFPS = 60;

	//発動者群指定
	private Vector3 pos_ofs = new Vector3(0f,0f,0f);

	/// <summary>
	/// Six character rows; only the first three columns are read.
	/// </summary>
	private  float[,] btl_chr_pos_dat = new float[,]{
		{-2.98f,0.8f,-16.1f,0,0,0},
		{-2.81f,-0.34f,-2.3f,0,0,0},
		{-2.6499996f,-1.48f,11.5f,0,0,0},
		{-2.4199996f,0.7f,-11.5f,0,0,0},
		{-2.1f,-0.44f,2.3f,0,0,0},
		{-1.9399996f,-1.58f,16.1f,0,0,0},
	};

	/// <summary>
	/// 54 rows in 18 groups of three; TragetArea plus mon_idx_ofs, or the Tate and Yoko slots, must
	/// stay below 54.
	/// </summary>
	private  float[,] btl_mon_pos_dat = new float[,]{
		{-5.55f,0.52f,-6.9f},
		{-5.8500004f,-1.18f,6.9f},
		{-5.8500004f,-1.18f,6.9f},

		{-7.6499996f,0.52f,-6.9f},
		{-7.95f,-1.18f,6.9f},
		{-7.95f,-1.18f,6.9f},

		{-7.6499996f,0.52f,-6.9f},
		{-7.95f,-1.18f,6.9f},
		{-7.95f,-1.18f,6.9f},

		{-5.3f,0.12f,-6.9f},
		{-5.4f,-1.38f,6.9f},
		{-5.4f,-1.18f,6.9f},

		{-7.7f,0.12f,-6.9f},
		{-7.8f,-1.38f,6.9f},
		{-7.8f,-1.18f,6.9f},

		{-7.7f,0.12f,-6.9f},
		{-7.8f,-1.38f,6.9f},
		{-7.8f,-1.18f,6.9f},

		{-6.3199997f,0.22f,-6.9f},
		{-6.92f,-1.18f,6.9f},
		{-6.92f,-1.18f,6.9f},

		{-6.3199997f,0.12f,-6.9f},
		{-6.92f,-1.18f,6.9f},
		{-6.92f,-1.18f,6.9f},

		{-6.3199997f,0.12f,-6.9f},
		{-6.92f,-1.18f,6.9f},
		{-6.92f,-1.18f,6.9f},

		{-5.9f,-1.43f,-6.9f},
		{-5.9f,-1.43f,-6.9f},
		{-5.9f,-1.43f,-6.9f},

		{-8.38f,-1.43f,-6.9f},
		{-8.38f,-1.43f,-6.9f},
		{-8.38f,-1.43f,-6.9f},

		{-8.38f,-1.43f,-6.9f},
		{-8.38f,-1.43f,-6.9f},
		{-8.38f,-1.43f,-6.9f},

		{-7.5f,-1.48f,0.0f},
		{-7.5f,-1.48f,0.0f},
		{-7.5f,-1.48f,0.0f},

		{-7.5f,-1.48f,0.0f},
		{-7.5f,-1.48f,0.0f},
		{-7.5f,-1.48f,0.0f},

		{-7.5f,-1.48f,0.0f},
		{-7.5f,-1.48f,0.0f},
		{-7.5f,-1.48f,0.0f},

		{-7.8f,-0.68f,-6.9f},
		{-6f,-1.88f,-6.9f},
		{-6f,-1.88f,-6.9f},

		{-6.6000004f,-2.18f,-6.9f},
		{-6f,-1.63f,-6.9f},
		{-6f,-1.63f,-6.9f},

		{-5.6000004f,-1.88f,-6.9f},
		{-5.6000004f,-1.88f,-6.9f},
		{-5.6000004f,-1.88f,-6.9f}
	};

	/////////////////////////////////////////////////////
	private bool efe_req_flg = false;	//エフェクト生成フラグ
	private bool[][] efe_req_end_chk;	//直列連撃分、各段のエフェクト分のもの
	private bool[] efe_req_end_chk2;	//直列連撃分の各段
	private int[] efe_req_end_num;		//直列連撃分の各段リストの終了数
	private int efe_req_end_num2;		//全体の該当終了数
	/// <summary>
	/// Seconds since Play for each step, advanced by Time.deltaTime after that frame's checks, so a
	/// zero delay fires on the first frame.
	/// </summary>
	private float []d_time;				//実行からの時間で比較する

	private int mon_idx_ofs;			//大型モンスターのオフセット
	private Vector3 tag;
	private int rengeki_cnt;			//連撃カウント

	/// <summary>
	/// Overwrites these public values at start; EmySize.Small sets no offset of its own.
	/// </summary>
	void Start()
	{
		HatudouChar = true;
		TargetEnemy = true;
		CameraLayer = 2;
		RengekiKaisuu = 1;
		EmySize.Small = true;
	}

	void Update()
	{
		if(efe_req_flg == true)
		{
			// Particle2 is looked up by name on every frame of a run and must carry
			// ParticleScript2.
			int i,j;
			int layer_back;

			//パーティクルが呼び出しを担当するオブジェクトを名前で探す
			ParticleScript2 child_script2 = (ParticleScript2)
				GameObject.Find("Particle2").GetComponent("ParticleScript2");

			//エフェクト発動
			//エフェクト実行時間になったら実行
			for(j = 0 ; j < d_time.Length ; j++)
			{
				// An entry fires once, when (EffectWait + j * RengekiKannkaku) / 60 <= d_time[j];
				// example: wait 30, interval 20 and step 2 give 70 / 60, about 1.17 s.
				for(i = 0 ; i < EffectDat.Length ; i++)
				{
					//エフェクトはまだ一回も出力されていない、かつ、発動したエフェクトの必要時間が終了していないなら
					if ((efe_req_end_chk[j][i] == false) && (((float)EffectDat[i].EffectWait + j * RengekiKannkaku) / GameFPS <= d_time[j]))
					{
						//エフェクトはGameCamのカメラは物理的に見えないので、表示用カメラにレイヤーを変更して表示させる
						layer_back = Glb.Wk.game_system.cam_layer;	
						// make_particle2 copies cam_layer onto the clone, so the swap has to wrap
						// the call.
						Glb.Wk.game_system.cam_layer = CameraLayer;

						//攻撃エフェクト
						if(TargetEnemy){
							// Monster target: no rotation, x mirrored by -1, tag2 and mvec both at
							// the target monster row, and mode TragetArea + 4, which obj_mov_set
							// reads as slot TragetArea + 3; example: area 5 reads slot 8, area 8,
							// giving pos rows 0 and 2.
							child_script2.make_particle2("efe/ef" + String.Format("{0:D3}", EffectDat[i].EffectNo),
				                                                                     pos_ofs.x,pos_ofs.y,pos_ofs.z,
		            			                                                         1.0f,1.0f,1.0f,
		                 			                                                     0,-1,
													                                     tag,
				                                                                         new Vector3(btl_mon_pos_dat[TragetArea + mon_idx_ofs,0],btl_mon_pos_dat[TragetArea + mon_idx_ofs,1],btl_mon_pos_dat[TragetArea + mon_idx_ofs,2]),
                                                                                         new Vector3(btl_mon_pos_dat[TragetArea + mon_idx_ofs,0],btl_mon_pos_dat[TragetArea + mon_idx_ofs,1],btl_mon_pos_dat[TragetArea + mon_idx_ofs,2]),
				                                                                         1.0f,String.Empty, TragetArea + 4,true);
						//モンスター側のエフェクト
						}else{
                            // Character target: rotated 180, not mirrored, tag2 at the character
                            // row and mvec at the monster row; mode is TragetArea, so area 0 gets
                            // no area-based shift.
                            child_script2.make_particle2("efe/ef" + String.Format("{0:D3}", EffectDat[i].EffectNo),
                                                                                     pos_ofs.x, pos_ofs.y, pos_ofs.z,
		                                                                             1.0f, 1.0f, 1.0f,
		                                                                             180, 1,
                                                                                     tag,
                                                                                     new Vector3(btl_chr_pos_dat[TragetArea, 0], btl_chr_pos_dat[TragetArea, 1], btl_chr_pos_dat[TragetArea, 2]),
                                                                                     new Vector3(btl_mon_pos_dat[TragetArea + mon_idx_ofs, 0], btl_mon_pos_dat[TragetArea + mon_idx_ofs, 1], btl_mon_pos_dat[TragetArea + mon_idx_ofs, 2]),
		                                                                             1.0f, String.Empty, TragetArea, true);
						}
						
						//エフェクトで参照するカメラのレイヤーを元に戻す
						Glb.Wk.game_system.cam_layer = layer_back;

						//エフェクト終了チェック配列
						efe_req_end_chk[j][i] = true;
						// Counts fired entries per step; the flag above keeps each entry counted
						// once.
						efe_req_end_num[j] ++;
					}
				}
				d_time[j] += Time.deltaTime;

				//エフェクト終了チェック配列が一周したなら
				if( efe_req_end_num[j] == EffectDat.Length && efe_req_end_chk2[j] == false)
				{
					// efe_req_end_chk2 makes each finished step add to the total only once.
					efe_req_end_num2++;
					efe_req_end_chk2[j] = true;
				}
			}

			//連撃が全部終了したなら
			if(efe_req_end_num2 == d_time.Length)
			{
				// Clearing the flag stops Update; with zero steps or an empty EffectDat, this
				// happens on the first frame.
				efe_req_flg = false;
			}
		}
	}

	void OnGUI()
	{
		// All setup happens within this press; firing starts on the next frame's Update.
		if (GUI.Button(new Rect(Screen.width - 240,60,100,40), "Play"))
		{	
			efe_req_flg = true;

			//選ばれたモンスターに応じてオフセットを変化する
			//キャラ側もオフセットを使うともっと楽だった気が・・・
			mon_idx_ofs = 0;
			if(TargetEnemy){
				if(EmySize.Middle)
				{
					mon_idx_ofs = 9;
				}
				else if(EmySize.Wide)
				{
					mon_idx_ofs = 18;
				}
				else if(EmySize.Big)
				{
					mon_idx_ofs = 27;
				}
				else if(EmySize.TNaga)
				{
					mon_idx_ofs = 36;
				}
				else if(EmySize.LBoss)
				{
					mon_idx_ofs = 45;
                }
            }

            //カメラを通常位置に戻す
            Glb.Wk.game_system.field_of_view = 20;
			// obj_cam_set later passes gcam_kp to cam_set and cam_set2 as their camera.
			Glb.Wk.game_system.gcam_kp = Glb.Wk.game_system.gcam;
			// Identity map for 12 slots, so obj_mov_set's btl_chr_area[mode - 1] lookup gives mode
			// - 1.
			for(int i = 0 ; i < 12 ; i ++)
			{
                Glb.Wk.game_system.gameLibWork.btl_chr_area[i] = (short)i;
			}
			
			//発動者に応じて、キャラエリアまたはモンスターエリアをいじる
			if(HatudouChar == true || HatudouEnemy == true)
			{
                Glb.Wk.game_system.now_act_ply_obj_idx = (byte)HatudouArea;
                Glb.Wk.game_system.now_act_ply_obj = GSYS.cobj_data_obj[HatudouArea];
                Glb.Wk.game_system.now_ply_motion_name = GSYS.cobj_ply_motion_name[HatudouArea];
                Glb.Wk.game_system.now_act_ply_pos =
						new Vector3(btl_chr_pos_dat[HatudouArea,0],btl_chr_pos_dat[HatudouArea,1],btl_chr_pos_dat[HatudouArea,2]);
                Glb.Wk.game_system.now_act_ply_scale = new Vector3(1.15f, 1.15f, 1.15f);
				tag = new Vector3(btl_chr_pos_dat[HatudouArea,0],btl_chr_pos_dat[HatudouArea,1],btl_chr_pos_dat[HatudouArea,2]);
			}else
			{
				tag = new Vector3(btl_mon_pos_dat[HatudouArea,0],btl_mon_pos_dat[HatudouArea,1],btl_mon_pos_dat[HatudouArea,2]);
			}
			
			//基本ターゲット位置は単体のターゲットのいるエリア
			if(TargetEnemy){
				pos_ofs.x = btl_mon_pos_dat[TragetArea + mon_idx_ofs,0];
				pos_ofs.y = btl_mon_pos_dat[TragetArea + mon_idx_ofs,1];
				pos_ofs.z = btl_mon_pos_dat[TragetArea + mon_idx_ofs,2];
			}else{
				pos_ofs.x = btl_chr_pos_dat[TragetArea,0];
				pos_ofs.y = btl_chr_pos_dat[TragetArea,1];
				pos_ofs.z = btl_chr_pos_dat[TragetArea,2];

			}
			
			//列攻撃の場合はエリア位置を起点にずらして考える
			int tempolaryArea;
			// Tate: (TragetArea / 3) * 3 gives the first slot of its group of three, e.g. 7
			// becomes 6, then mon_idx_ofs is added; a character target uses row 0.
			if (Range.Tate){
				//１列目基準で２列目３列目に呼び出すことにする
				if(TargetEnemy)
				{
					//1行１列目3要素
					tempolaryArea = (TragetArea / 3) * 3;
					tempolaryArea += mon_idx_ofs;

					pos_ofs.x = btl_mon_pos_dat[tempolaryArea,0];
					pos_ofs.y = btl_mon_pos_dat[tempolaryArea,1];
					pos_ofs.z = btl_mon_pos_dat[tempolaryArea,2];
				}else{
					pos_ofs.x = btl_chr_pos_dat[0,0];
					pos_ofs.y = btl_chr_pos_dat[0,1];
					pos_ofs.z = btl_chr_pos_dat[0,2];
				}
			}else
			if (Range.Yoko){
				//１行目基準で2行目3行目に呼び出することにする
				if(TargetEnemy)
				{
					// Example: 7 becomes 1, then mon_idx_ofs is added. The character side keeps
					// the single-target position.
					tempolaryArea = TragetArea % 3;
					tempolaryArea += mon_idx_ofs;
					pos_ofs.x = btl_mon_pos_dat[tempolaryArea,0];
					pos_ofs.y = btl_mon_pos_dat[tempolaryArea,1];
					pos_ofs.z = btl_mon_pos_dat[tempolaryArea,2];
				}

			}else
			if (Range.Zentai){
				//適当に調整する
				if(TargetChar)
				{
					// TargetChar wins over TargetEnemy, and these fixed points replace any table
					// row.
					pos_ofs.x = -7.7f;
					pos_ofs.y = 0.0f;
					pos_ofs.z = 0.0f;
				}
				else if(TargetEnemy)
				{
					pos_ofs.x = -3.5f;
					pos_ofs.y = 0.0f;
					pos_ofs.z = 0.0f;
				}
			}

			//各リストの準備
			rengeki_cnt = 0;
			// The arrays are rebuilt on each press, so pressing during a run restarts every step
			// from time 0.
			d_time = null;
			efe_req_end_num = null;
			efe_req_end_chk = null;
			efe_req_end_chk2 = null;
			efe_req_end_num2 = 0;
			
			//直列連撃の場合
			if(Rengeki)
			{
				// One slot per step; a RengekiKaisuu of 0 gives empty arrays, and the run ends at
				// once.
				d_time = new float[RengekiKaisuu];
				efe_req_end_num = new int[RengekiKaisuu];
				efe_req_end_chk2 = new bool[RengekiKaisuu];
				
				//二次元の領域を確保
				efe_req_end_chk = new bool[RengekiKaisuu][];
				for(int i = 0 ; i < RengekiKaisuu; i++)
				{
					// Each step gets one flag per EffectDat entry, all false at allocation.
					efe_req_end_chk[i] = new bool[EffectDat.Length];
				}
			}else
			{
				//直列でないが、リストの確保をする

				d_time = new float[1];
				efe_req_end_num = new int[1];
				efe_req_end_chk2 = new bool[1];

				//二次元の領域を確保
				efe_req_end_chk = new bool[1][];
				for(int i = 0 ; i < 1; i++)
				{
					efe_req_end_chk[i] = new bool[EffectDat.Length];
				}
			}
		}
	}
}
