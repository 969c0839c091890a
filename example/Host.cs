// The host's part, which Unity plays in the game: a stand-in scene built in code (no scene file),
// placeholder effect prefabs with blank art, the inspector values from the command line, the click
// on "Play", and the frames at 60 a second.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Drives one play of the scene. build_scene resets and builds it, run sends Start, applies the
/// arguments, presses Play and steps the frames, and calls then makes the three direct calls on
/// that same scene. The fields play and spawned, together with GameObject.scene, carry state from
/// one step to the next and out to the tests.
/// </summary>
public static class Host
{
	static PlayParticle play;
	// Each effect spawned, with the frame or the call that made it.
	public static readonly List<(string when, GameObject obj)> spawned = new List<(string, GameObject)>();
	/// <summary>
	/// Arguments with these names belong to calls, so run skips them; a name's index here is the
	/// call argument that option takes.
	/// </summary>
	static readonly string[] call_names = { "make_particle2", "particle_obj_req", "make_particle" };

	public static void Main(string[] args)
	{
		// run has to come first: calls finds Particle2 and Particle in the scene that run built,
		// and its spawns land in spawned after run's.
		run(args);
		calls(args);
	}

	public static void run(string[] args)
	{
		build_scene();
		send("Start");
		int frames = -1;
		foreach (string arg in args)
		{
			string[] kv = arg.Split('=', 2);
			if (kv[0] == "seconds")
			{
				// Seconds become frames at 60 a second and are truncated, so seconds=1.5 gives 90.
				frames = (int)(float.Parse(kv[1], CultureInfo.InvariantCulture) * 60);
			}
			else if (!call_names.Contains(kv[0]))
			{
				set(kv[0], kv[1]);
			}
		}
		if (frames < 0)
		{
			int hits = play.Rengeki ? play.RengekiKaisuu : 1;
			// Without seconds, the count is the latest EffectWait (0 if EffectDat is empty), plus
			// one interval for each hit after the first, plus 60. For EffectDat=7:30,20:0 with 3
			// hits 20 apart, that is 30 + 2 * 20 + 60 = 130.
			frames = play.EffectDat.Select(e => e.EffectWait).DefaultIfEmpty().Max() + Math.Max(hits - 1, 0) * play.RengekiKannkaku + 60;
		}
		press();
		Time.deltaTime = 1f / 60;
		for (int frame = 1; frame <= frames; frame++)
		{
			report("frame " + frame, () => send("Update"));
		}
		Console.WriteLine("cam_layer {0}, req_efe_idx {1}", Glb.Wk.game_system.cam_layer, Glb.Wk.game_system.req_efe_idx);
	}

	// The click on PlayParticle's "Play" button, for one round of OnGUI.
	public static void press()
	{
		// With Screen.width at 1280, the point is (1090, 80), and GUI.Button returns true for any
		// rect that contains it.
		GUI.click = new Vector3(Screen.width - 190, 80, 0);
		send("OnGUI");
		GUI.click = null;
	}

	// The three calls that the game's other scripts make, once each, as make_particle2=fname,par_name,x,y,z
	// (with mo_flg false), particle_obj_req=fname and make_particle=x,y.
	public static void calls(string[] args)
	{
		// The fields are fname, par_name, then x, y, z, so make_particle2=efe/ef007,2D,1,2,3 gives
		// both at and pos (1, 2, 3).
		string[] req = option(args, 0, "efe/ef012,2D,0,0,0");
		float[] at = floats(req.Skip(2));
		Vector3 pos = new Vector3(at[0], at[1], at[2]);
		ParticleScript2 script2 = (ParticleScript2)GameObject.Find("Particle2").GetComponent("ParticleScript2");
		report(call_names[0], () => script2.make_particle2(req[0], at[0], at[1], at[2], 1, 1, 1, 0, 1,
			Glb.Wk.game_system.now_act_ply_pos, pos, pos, 1, req[1], 0, false));
		report(call_names[1], () => script2.particle_obj_req(option(args, 1, "efe/ef007")[0]));
		float[] point = floats(option(args, 2, "0,0"));
		ParticleScript script = (ParticleScript)GameObject.Find("Particle").GetComponent("ParticleScript");
		report(call_names[2], () => script.make_particle(point[0], point[1]));
	}

	/// <summary>
	/// Takes the value of the last argument named for this call and splits it at commas, so
	/// make_particle=4,5 gives [4, 5]; with no such argument it splits the fallback.
	/// </summary>
	static string[] option(string[] args, int call, string fallback)
	{
		string arg = args.LastOrDefault(a => a.StartsWith(call_names[call] + "="));
		return (arg == null ? fallback : arg.Substring(call_names[call].Length + 1)).Split(',');
	}

	static float[] floats(IEnumerable<string> values)
	{
		return values.Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
	}

	// Runs a step and prints each object that it adds to the scene.
	static void report(string when, Action step)
	{
		int before = GameObject.scene.Count;
		step();
		// Objects past the count taken before the step are the ones the step made; only roots are
		// kept, because print lists their children.
		foreach (GameObject obj in GameObject.scene.Skip(before).Where(o => o.transform.parent == null).ToArray())
		{
			spawned.Add((when, obj));
			print(when, obj);
		}
	}

	/// <summary>
	/// Clearing the scene, the assets and spawned first gives every build the same start, whether
	/// it comes through run or a test's constructor.
	/// </summary>
	public static void build_scene()
	{
		GameObject.scene.Clear();
		Resources.assets.Clear();
		spawned.Clear();

		GameObject ef007 = prefab("efe/ef007", 1, 0.5f, 2);
		ef007.AddComponent<AudioSource>();
		ef007.AddComponent<Move>().trigger = new Vector3(0, 1, 0);
		child(ef007, "aim").AddComponent<LookAt>().trigger = new Vector3(0, 0, 1);
		ef007.AddComponent<chr_mov>().mv_dat = new[] { 0, 1, 2, 3, 5 }.Select(m => new class_mv_dat { mode = m, y = 1 }).ToArray();

		GameObject ef012 = prefab("efe/ef012", 0, 1, 27);
		ef012.AddComponent<SeWait>();
		ef012.AddComponent<AudioSource>();
		Move drain = ef012.AddComponent<Move>();
		drain.worldFlg = 2;
		drain.drainFlg = 1;
		Move both = child(ef012, "tail").AddComponent<Move>();
		both.bothTagflg = 1;
		both.drainFlg = 1;
		ef012.AddComponent<cam_set>();
		ef012.AddComponent<cam_set2>();
		ef012.AddComponent<ObjStalker>();

		GameObject ef020 = prefab("efe/ef020", -1, 0, 10);
		Move axis = ef020.AddComponent<Move>();
		axis.worldFlg = 1;
		axis.trigger = new Vector3(1, 0, 0);
		child(ef020, "sound").AddComponent<AudioSource>();
		ef020.AddComponent<motion>();
		ef020.AddComponent<chr_rot>();
		ef020.AddComponent<chr_scale>();

		GameObject particle = new GameObject("particle");
		particle.layer = 3;
		// Layer 3 is on the root and layer 4 on its child; this object goes into ParticleScript's
		// particle field, not into the assets.
		child(particle, "spark").layer = 4;

		// Prefab assets are not in the scene.
		GameObject.scene.Clear();

		Glb.Wk.game_system.gcam = new GameObject("GameCam");
		for (int i = 0; i < 6; i++)
		{
			GSYS.cobj_data_obj[i] = new GameObject("chr" + i);
			GSYS.cobj_ply_motion_name[i] = "wait" + i;
		}
		new GameObject("Particle2").AddComponent<ParticleScript2>();
		play = new GameObject("PlayParticle").AddComponent<PlayParticle>();
		new GameObject("Particle").AddComponent<ParticleScript>().particle = particle;
	}

	static GameObject prefab(string path, float x, float y, float z)
	{
		// The object is named after the last part of the path (efe/ef007 gives ef007) and is
		// loaded by the full path; if a path is used twice, the later object wins.
		GameObject obj = new GameObject(path.Split('/').Last());
		obj.transform.position = new Vector3(x, y, z);
		Resources.assets[path] = obj;
		return obj;
	}

	static GameObject child(GameObject parent, string name)
	{
		GameObject obj = new GameObject(name);
		// The child keeps its own world position, which is the origin here, because setting parent
		// moves nothing; later moves of the parent shift it by the same amount.
		obj.transform.parent = parent.transform;
		return obj;
	}

	// Unity's call of a method on every component of every object in the scene.
	static void send(string method)
	{
		// Takes a snapshot, so objects added while the message runs do not get it in this round.
		foreach (GameObject obj in GameObject.scene.ToArray())
		{
			obj.SendMessage(method);
		}
	}

	// An inspector field of PlayParticle, by its name; EffectDat takes EffectNo:EffectWait pairs.
	static void set(string name, string value)
	{
		if (name == "EffectDat")
		{
			// Reads comma-separated EffectNo:EffectWait pairs, so 7:30,20:0 gives two entries:
			// EffectNo 7 with EffectWait 30, and EffectNo 20 with EffectWait 0.
			play.EffectDat = value.Split(',').Select(p => p.Split(':')).Select(p => new class_EffectDat { EffectNo = int.Parse(p[0]), EffectWait = int.Parse(p[1]) }).ToArray();
			return;
		}
		object target = play;
		string[] path = name.Split('.');
		// A dotted name walks public fields: Range.Tate=true reads play's Range, then sets its
		// Tate from the text converted to the field's type. An unknown field throws with the whole
		// name.
		for (int i = 0; i < path.Length; i++)
		{
			FieldInfo f = target.GetType().GetField(path[i]) ?? throw new ArgumentException("PlayParticle has no field " + name);
			if (i == path.Length - 1)
			{
				f.SetValue(target, Convert.ChangeType(value, f.FieldType, CultureInfo.InvariantCulture));
			}
			target = f.GetValue(target);
		}
	}

	static void print(string when, GameObject obj)
	{
		Console.WriteLine("{0}: {1}", when, obj.name);
		Behaviour[] all = obj.GetComponentsInChildren<Behaviour>();
		foreach (Transform t in obj.GetComponentsInChildren<Transform>())
		{
			Console.WriteLine("  {0} at {1} scale {2} layer {3}", t.gameObject.name, t.position, t.localScale, t.gameObject.layer);
			foreach (Behaviour b in all.Where(b => b.gameObject == t.gameObject))
			{
				Console.WriteLine("    {0}{1} {2}", b.GetType().Name, b.enabled ? "" : " (disabled)", show(b));
			}
		}
	}

	/// <summary>
	/// Prints arrays recursively and floats with at most two decimals (2 as 2, 1.456 as 1.46),
	/// GameObjects by name, and Behaviour and class_mv_dat values by their own declared public
	/// fields, so print alone shows enabled.
	/// </summary>
	static string show(object v)
	{
		if (v is Array a)
		{
			return "[" + string.Join("; ", a.Cast<object>().Select(show)) + "]";
		}
		if (v is float f)
		{
			return f.ToString("0.##", CultureInfo.InvariantCulture);
		}
		if (v == null)
		{
			return "null";
		}
		if (v is GameObject obj)
		{
			return obj.name;
		}
		if (v is Behaviour || v is class_mv_dat)
		{
			return string.Join(" ", v.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly).Select(f => f.Name + "=" + show(f.GetValue(v))));
		}
		return string.Format(CultureInfo.InvariantCulture, "{0}", v);
	}
}
