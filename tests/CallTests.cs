/*
 * Tests the three direct calls on the effect prefabs that Host.build_scene makes. xUnit builds a
 * new instance for each test, so the constructor gives every test a fresh scene and fresh assets.
 * called goes through Host.calls and picks its own spawn out of Host.spawned, while spawn calls
 * make_particle2 directly with mo_flg true and the fixed vectors below. Each test sets the shared
 * game_system fields it needs before spawning.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class CallTests
{
	/// <summary>
	/// Magnitudes of 1, 10 and 100 show which vector was added: chr_mov mode 0 expects (10, 21,
	/// 30), which is tag2 plus the prefab's y of 1, and the two cameras' act_ver add up to (2, 4,
	/// 6), which is tag twice.
	/// </summary>
	static readonly Vector3 tag = new Vector3(1, 2, 3), tag2 = new Vector3(10, 20, 30), mvec = new Vector3(100, 200, 300);
	readonly ParticleScript2 script2;

	public CallTests()
	{
		Host.build_scene();
		script2 = (ParticleScript2)GameObject.Find("Particle2").GetComponent("ParticleScript2");
	}

	static GameObject called(string call, string arg)
	{
		Host.calls(new[] { call + "=" + arg });
		// Host.calls makes all three calls every time, using defaults for the other two, so this
		// takes the last spawn labelled with this call's name.
		return Host.spawned.Last(s => s.when == call).obj;
	}

	GameObject spawn(string fname, float vol = 1, float x_vec = 1, float rot_y = 0, string par_name = "", int mode = 0, float x = 0, float y = 0, float z = 0)
	{
		int before = GameObject.scene.Count;
		script2.make_particle2(fname, x, y, z, 1, 1, 1, rot_y, x_vec, tag, tag2, mvec, vol, par_name, mode, true);
		// The first object added is the clone's root, because the copy makes the root before its
		// children.
		return GameObject.scene[before];
	}

	[Fact]
	public void make_particle_copies_the_prefab_to_the_point_on_end_cam_layer()
	{
		Glb.Wk.game_system.end_cam_layer = 6;
		GameObject obj = called("make_particle", "4,5");
		PlayTests.near(obj.transform.position, 4, 5, 100);
		// The root takes end_cam_layer 6, while the spark child keeps the layer 4 it has in the
		// prefab.
		Assert.Equal((6, 4), (obj.layer, obj.GetComponentsInChildren<Transform>()[1].gameObject.layer));
		GameObject prefab = ((ParticleScript)GameObject.Find("Particle").GetComponent("ParticleScript")).particle;
		// The prefab itself stays at layer 3 at the origin.
		Assert.Equal(("particle", 3), (prefab.name, prefab.layer));
		PlayTests.near(prefab.transform.position, 0, 0, 0);
	}

	[Fact]
	public void particle_obj_req_gives_a_bare_clone()
	{
		Glb.Wk.game_system.cam_layer = 5;
		GameObject obj = called("particle_obj_req", "efe/ef012");
		Assert.NotSame(Resources.Load("efe/ef012"), obj);
		Assert.Equal(("ef012(Clone)", 0), (obj.name, obj.layer));
		PlayTests.near(obj.transform.position, 0, 1, 27);
		PlayTests.near(((Move)obj.GetComponent("Move")).target, 0, 0, 0);
		Assert.Null(((cam_set)obj.GetComponent("cam_set")).now_cam_obj);
		Assert.Equal(1, obj.GetComponent<AudioSource>().volume);
	}

	[Fact]
	public void make_particle2_without_mo_flg_mutes_and_disables_instead_of_offsetting()
	{
		// This goes through Host.calls, so mo_flg is false: the clones should come out muted, with
		// the listed behaviours disabled and chr_mov's records left as they are in the prefab.
		GameObject obj = called("make_particle2", "efe/ef007,2D,1,2,3");
		Assert.Equal(0, obj.GetComponent<AudioSource>().volume);
		chr_mov mov = (chr_mov)obj.GetComponent("chr_mov");
		Assert.False(mov.enabled);
		Assert.All(mov.mv_dat, m => Assert.Equal((0f, 1f, 0f), (m.x, m.y, m.z)));

		obj = called("make_particle2", "efe/ef012,2D,1,2,3");
		Assert.Equal((0f, 1f), (((SeWait)obj.GetComponent("SeWait")).set_vol, obj.GetComponent<AudioSource>().volume));
		cam_set cam = (cam_set)obj.GetComponent("cam_set");
		cam_set2 cam2 = (cam_set2)obj.GetComponent("cam_set2");
		Assert.False(cam.enabled || cam2.enabled);
		PlayTests.near(cam.act_ver + cam2.tag_ver, 0, 0, 0);
		Assert.Null(((ObjStalker)obj.GetComponent("ObjStalker")).tag_obj);

		obj = called("make_particle2", "efe/ef020,2D,1,2,3");
		Assert.Equal(0, obj.GetComponentsInChildren<AudioSource>().Single().volume);
		Assert.DoesNotContain(new[] { "motion", "chr_rot", "chr_scale" }, c => ((Behaviour)obj.GetComponent(c)).enabled);
	}

	[Theory]
	[InlineData("efe/ef007", -1, 90, "hit", "hit", 0, 1.5f, 8)]
	[InlineData("efe/ef012", 1, 0, "", "ef012(Clone)", 1, 2, 30)]
	[InlineData("efe/ef012", 1, 0, "2D", "ef012(Clone)", 1, 2, 28)]
	public void make_particle2_places_and_names_the_clone(string fname, float x_vec, float rot_y, string par_name, string name, float x, float y, float z)
	{
		Glb.Wk.game_system.cam_layer = 5;
		GameObject obj = spawn(fname, 1, x_vec, rot_y, par_name, 0, 1, 1, 1);
		PlayTests.near(obj.transform.position, x, y, z);
		Assert.Equal((name, 5), (obj.name, obj.layer));
		// A turn of rot_y degrees about y gives rotation.y = sin(rot_y / 2), so 90 gives about
		// 0.707 and 0 gives 0.
		Assert.Equal(MathF.Sin(rot_y * MathF.PI / 360), obj.transform.rotation.y, 3);
	}

	[Fact]
	public void sewait_takes_the_volume_and_delay_instead_of_the_audio_sources()
	{
		Glb.Wk.game_system.req_efe_delay = 7;
		GameObject se = spawn("efe/ef012", 0.5f);
		SeWait wait = (SeWait)se.GetComponent("SeWait");
		Assert.Equal((0.5f, 7, 1f), (wait.set_vol, wait.pro_wait, se.GetComponent<AudioSource>().volume));
		Assert.Equal(0.5f, spawn("efe/ef007", 0.5f).GetComponent<AudioSource>().volume);
		Assert.Equal(0.5f, spawn("efe/ef020", 0.5f).GetComponentsInChildren<AudioSource>().Single().volume);
	}

	/// <summary>
	/// Each row gives worldFlg, drainFlg, bothTagflg and the trigger's x and y, then the expected
	/// trigger, target and wait of a clone spawned at (4, 5, 6).
	/// </summary>
	[Theory]
	[InlineData(0, 0, 0, 0, 0, 1, 2, 3, 100, 200, 300, 7)]
	[InlineData(0, 0, 1, 0, 0, 100, 200, 300, 100, 200, 300, 7)]
	[InlineData(0, 1, 1, 0, 0, 1, 2, 3, 1, 2, 3, 7)]
	[InlineData(2, 0, 0, 0, 0, 1, 2, 3, 0, 0, 0, 0)]
	[InlineData(2, 1, 0, 0, 0, 0, 0, 0, 1, 2, 3, 0)]
	[InlineData(1, 0, 0, 1, 0, 1, 5, 6, 0, 5, 6, 0)]
	[InlineData(1, 0, 0, 0, 1, 4, 1, 6, 4, 0, 6, 0)]
	[InlineData(1, 0, 0, 0, 0, 0, 0, 6, 0, 0, 6, 0)]
	public void move_shifts_by_its_flags(int worldFlg, int drainFlg, int bothTagflg, float tx, float ty, float x1, float y1, float z1, float x2, float y2, float z2, int wait)
	{
		Glb.Wk.game_system.req_efe_delay = 7;
		// The prefab's own Move is changed before cloning, so the clone starts from these values;
		// the next test's constructor builds a new prefab.
		Move prefab = (Move)((GameObject)Resources.Load("efe/ef020")).GetComponent("Move");
		prefab.worldFlg = worldFlg;
		prefab.drainFlg = drainFlg;
		prefab.bothTagflg = bothTagflg;
		prefab.trigger = new Vector3(tx, ty, 0);
		Move move = (Move)spawn("efe/ef020", 1, 1, 0, "", 0, 4, 5, 6).GetComponent("Move");
		PlayTests.near(move.trigger, x1, y1, z1);
		PlayTests.near(move.target, x2, y2, z2);
		Assert.Equal(wait, move.wait);
	}

	[Fact]
	public void chr_mov_without_a_mode_adds_only_tag2_and_tag()
	{
		class_mv_dat[] mv = ((chr_mov)spawn("efe/ef007").GetComponent("chr_mov")).mv_dat;
		Assert.Equal(new[] { (10f, 21f, 30f), (0f, 1f, 0f), (0f, 1f, 0f), (1f, 3f, 3f), (0f, 1f, 0f) }, mv.Select(m => (m.x, m.y, m.z)));
	}

	[Fact]
	public void cameras_take_gcam_kp_and_the_stalker_the_acting_player()
	{
		// Slots 5 and 3 hold chr5 and chr3 from build_scene; both cameras expect the first, and
		// the stalker expects the second.
		Glb.Wk.game_system.gcam_kp = GSYS.cobj_data_obj[5];
		Glb.Wk.game_system.now_act_ply_obj = GSYS.cobj_data_obj[3];
		GameObject obj = spawn("efe/ef012");
		cam_set cam = (cam_set)obj.GetComponent("cam_set");
		cam_set2 cam2 = (cam_set2)obj.GetComponent("cam_set2");
		PlayTests.near(cam.act_ver + cam2.act_ver, 2, 4, 6);
		PlayTests.near(cam.tag_ver + cam2.tag_ver, 20, 40, 60);
		Assert.Equal(new[] { "chr5", "chr5", "chr3" }, new[] { cam.now_cam_obj, cam2.now_cam_obj, ((ObjStalker)obj.GetComponent("ObjStalker")).tag_obj }.Select(o => o.name));
	}
}
