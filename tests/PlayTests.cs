/*
 * Runs whole plays through Host.run and checks when and where each effect's clone appears, along
 * with the offsets in its Move, LookAt and chr_mov. All tests share static scene and game_system
 * state, so parallel runs are turned off for the assembly; run rebuilds the scene each time.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class PlayTests
{
	/// <summary>
	/// Rounds each part to three decimals and compares exactly, so an expected value can have at
	/// most three decimals.
	/// </summary>
	internal static void near(Vector3 v, float x, float y, float z)
	{
		Assert.Equal((x, y, z), ((float)System.Math.Round(v.x, 3), (float)System.Math.Round(v.y, 3), (float)System.Math.Round(v.z, 3)));
	}

	static string[] spawns()
	{
		return Host.spawned.Select(s => s.when + " " + s.obj.name).ToArray();
	}

	[Fact]
	public void play_spawns_the_effect_on_its_frame_at_the_target_with_the_tables_offsets()
	{
		Glb.Wk.game_system.cam_layer = 9;
		Host.run(new[] { "TragetArea=4", "EffectDat=7:30" });
		// EffectWait 30 gives a spawn on frame 31, since frames count from 1; Host runs 90 frames
		// here, which is 30 plus 60.
		Assert.Equal(new[] { "frame 31 ef007(Clone)" }, spawns());
		GameObject obj = Host.spawned[0].obj;
		// The prefab's (1, 0.5, 2) mirrored in x, plus monster row 4, plus 5 in z.
		near(obj.transform.position, -8.95f, -0.68f, 13.9f);
		Assert.Equal(2, obj.layer);
		Assert.Equal(2, obj.GetComponentsInChildren<Transform>()[1].gameObject.layer);
		Assert.Equal(9, Glb.Wk.game_system.cam_layer);
		Move move = (Move)obj.GetComponent("Move");
		near(move.trigger, -2.98f, 1.8f, -16.1f);
		near(move.target, -7.95f, -1.18f, 6.9f);
		near(obj.GetComponentsInChildren<LookAt>()[0].trigger, -7.95f, -1.18f, 7.9f);
		class_mv_dat[] mv = ((chr_mov)obj.GetComponent("chr_mov")).mv_dat;
		near(new Vector3(mv[0].x, mv[0].y, mv[0].z), -7.95f, -0.18f, 6.9f);
		near(new Vector3(mv[1].x, mv[1].y, mv[1].z), -4.45f, -0.18f, 6.9f);
		near(new Vector3(mv[2].x, mv[2].y, mv[2].z), -4.75f, 1.52f, -6.9f);
		near(new Vector3(mv[3].x, mv[3].y, mv[3].z), -2.98f, 1.8f, -16.1f);
		near(new Vector3(mv[4].x, mv[4].y, mv[4].z), -7.15f, -0.18f, 6.9f);
	}

	[Theory]
	[InlineData("TragetArea=4", -8.95f, -0.68f, 13.9f)]
	[InlineData("Range.Tate=true TragetArea=4", -8.65f, 1.02f, 0.1f)]
	[InlineData("Range.Yoko=true TragetArea=7 EmySize.Big=true", -6.9f, -0.93f, 0.1f)]
	[InlineData("Range.Zentai=true", -4.5f, 0.5f, 7f)]
	[InlineData("Range.Zentai=true TargetChar=true", -8.7f, 0.5f, 7f)]
	[InlineData("Range.Tate=true TargetEnemy=false TragetArea=4", -1.98f, 1.3f, -9.1f)]
	[InlineData("EmySize.Middle=true", -6.3f, 0.62f, 0.1f)]
	[InlineData("EmySize.Big=true EmySize.TNaga=true TragetArea=1", -6.9f, -0.93f, 0.1f)]
	[InlineData("EmySize.LBoss=true TragetArea=2 Range.Tate=true", -8.8f, -0.18f, 0.1f)]
	public void range_and_size_pick_the_row(string args, float x, float y, float z)
	{
		// EffectDat=7:0 adds one effect on frame 1, and Single checks that exactly one clone
		// appears.
		Host.run(args.Split(' ').Append("EffectDat=7:0").ToArray());
		near(Host.spawned.Single().obj.transform.position, x, y, z);
	}

	[Fact]
	public void play_again_with_only_small_left_goes_back_to_the_small_rows()
	{
		Host.run(new[] { "EmySize.Middle=true", "EffectDat=7:0" });
		GameObject obj = GameObject.Find("PlayParticle");
		((PlayParticle)obj.GetComponent("PlayParticle")).EmySize.Middle = false;
		// Presses again and sends one Update to PlayParticle alone; the first object added after
		// that is the new clone.
		Host.press();
		int before = GameObject.scene.Count;
		obj.SendMessage("Update");
		near(GameObject.scene[before].transform.position, -6.55f, 1.02f, 0.1f);
	}

	[Fact]
	public void a_character_target_turns_the_effect_and_steps_towards_the_monsters()
	{
		Host.run(new[] { "TargetEnemy=false", "TragetArea=2", "EffectDat=7:0" });
		GameObject obj = Host.spawned.Single().obj;
		near(obj.transform.position, -1.65f, -0.98f, 18.5f);
		Assert.Equal(1f, obj.transform.rotation.y, 3);
		near(((Move)obj.GetComponent("Move")).target, -5.85f, -1.18f, 6.9f);
		class_mv_dat[] mv = ((chr_mov)obj.GetComponent("chr_mov")).mv_dat;
		// Area 1 is on the characters' side: modes 1 and 2 add nothing.
		near(new Vector3(mv[1].x, mv[1].y, mv[1].z), 0, 1, 0);
		near(new Vector3(mv[2].x, mv[2].y, mv[2].z), 0, 1, 0);
		near(new Vector3(mv[4].x, mv[4].y, mv[4].z), -3.45f, -0.48f, 11.5f);
	}

	[Fact]
	public void rengeki_plays_each_effect_once_a_hit_at_its_interval_then_ends()
	{
		Host.run(new[] { "Rengeki=true", "RengekiKaisuu=3", "RengekiKannkaku=20", "EffectDat=7:30,20:0" });
		// Three hits of each effect: ef020, with wait 0, appears at frames 1, 21 and 41, and ef007
		// appears from frame 31 on.
		Assert.Equal(new[] { "frame 1 ef020(Clone)", "frame 21 ef020(Clone)", "frame 31 ef007(Clone)", "frame 41 ef020(Clone)", "frame 52 ef007(Clone)", "frame 72 ef007(Clone)" }, spawns());
		// Each hit offsets its own copy; the prefab keeps its values.
		float[] x = Host.spawned.Select(s => s.obj.GetComponent("chr_mov")).OfType<chr_mov>().Select(c => c.mv_dat[0].x).ToArray();
		// Only ef007 has chr_mov, so OfType drops the null from each ef020 clone and leaves three
		// values.
		Assert.Equal(new[] { -5.55f, -5.55f, -5.55f }, x);
	}

	[Fact]
	public void an_effect_without_a_prefab_lowers_req_efe_idx_and_the_rest_still_play()
	{
		int idx = Glb.Wk.game_system.req_efe_idx;
		// No prefab is registered for effect 99; effect 7 with wait 5 still spawns on frame 6.
		Host.run(new[] { "EffectDat=99:0,7:5" });
		Assert.Equal(idx - 1, Glb.Wk.game_system.req_efe_idx);
		Assert.Equal(new[] { "frame 6 ef007(Clone)" }, spawns());
	}
}
