/*
 * Builds the scene in code and drives it through the stub Host. Make puts objects straight into
 * the scene, while Prefab, Trigger, Animal and Spawner build templates that Host.Prefab takes out
 * of it, so those templates only act through copies made by Instantiate. Main wires the templates
 * into the hunter's backpack, movement and world generator, then adds a camera, an aimer and one
 * live yak spawner. Each input line then becomes one second of 50 fixed frames, with the named
 * controls held from the first frame and released before the last. After each second, Status
 * prints one line from the last frame's GUI labels, the sounds of that second and static game
 * values, unless a level load has ended the run.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// Plays the hunting ground ("test_scene"): builds in code the objects that scene would hold, with
/// blank placeholder textures and clips, then runs one second of play for each line of standard
/// input with the controls it names held, and prints what the hunter sees.
/// </summary>
public static class Program
{
	/// <summary>
	/// Status reports the first name in this order that the animal's Animation says is playing. The
	/// stub Animation keeps a single name, so at most one matches, and any name outside the list
	/// shows as "-".
	/// </summary>
	static readonly string[] animations = { "idle", "walk", "alert", "run", "die", "idle_fox", "walk_fox", "alert_fox", "stalk_fox", "run_fox", "attack_fox", "die_fox", "Idle", "Walk", "Alert", "Run", "Die" };

	// Each empty texture and clip field gets a blank placeholder named after it.
	static T Fill<T>(T script) where T : Component
	{
		// GetFields() with no flags returns public fields only. A field that already holds a value
		// is left as it is.
		foreach (var f in script.GetType().GetFields())
		{
			if (f.GetValue(script) != null) continue;
			// Naming the clip after its field makes it show up under that name in Host.Heard. Its
			// length of 1 keeps AudioSource.isPlaying true for one second of stub time after Play.
			if (f.FieldType == typeof(AudioClip)) f.SetValue(script, new AudioClip { name = f.Name, length = 1 });
			else if (typeof(Texture).IsAssignableFrom(f.FieldType)) f.SetValue(script, new Texture2D(1, 1) { name = f.Name });
		}
		return script;
	}

	static GameObject Make(string tag, Vector3 position, params Type[] components)
	{
		var g = new GameObject { name = tag, tag = tag };
		g.transform.position = position;
		// The component is added by its simple type name, which the stub resolves to the first
		// Component type with that name in any loaded assembly.
		foreach (var t in components) Fill(g.AddComponent(t.Name));
		return g;
	}

	static GameObject Prefab(string tag, params Type[] components)
	{
		// Host.Prefab removes the object and its descendants from the scene list, so it gets no
		// Start or Update, is not found by tag and takes no contacts.
		var g = Make(tag, Vector3.zero, components);
		Host.Prefab(g);
		return g;
	}

	static GameObject Trigger(string tag, params Type[] components)
	{
		// Collider goes last so the trigger flag can be set on it, which makes Host send OnTrigger
		// messages for this object instead of OnCollisionEnter.
		var g = Prefab(tag, components.Concat(new[] { typeof(Collider) }).ToArray());
		g.GetComponent<Collider>().isTrigger = true;
		return g;
	}

	static GameObject Animal<T>(string tag) where T : MonoBehaviour
	{
		var g = Prefab(tag, typeof(Animation), typeof(AudioSource), typeof(Collider), typeof(Rigidbody), typeof(T));
		var script = g.GetComponent<T>();
		// Fields are matched by exact name, and each call builds fresh templates, so no two animal
		// types share meat, skin, spear or rag objects.
		foreach (var f in typeof(T).GetFields())
		{
			if (f.Name == "meat") f.SetValue(script, Trigger("meat").transform);
			if (f.Name == "skin") f.SetValue(script, Trigger("skin").transform);
			if (f.Name == "spear_parent") f.SetValue(script, Trigger("spear2", typeof(parent_to_enemy_script)).transform);
			if (f.Name == "rag_prefab") f.SetValue(script, Prefab("rag", typeof(show_slide_after_timer)));
		}
		return g;
	}

	static spawner Spawner(GameObject animal, float yoffset)
	{
		var s = Prefab("spawner", typeof(spawner)).GetComponent<spawner>();
		s.enemy_prefab = animal;
		s.yoffset = yoffset;
		return s;
	}

	public static void Main()
	{
		var hunter = Make("Player", new Vector3(0, 1, 100), typeof(Collider), typeof(AudioSource), typeof(backpack), typeof(simple_movement_script), typeof(biomeGenerator));
		var pack = hunter.GetComponent<backpack>();
		pack.rag_prefab = Prefab("rag", typeof(show_slide_after_timer));
		pack.coat_prefab = Prefab("cloak", typeof(Collider));
		var mover = hunter.GetComponent<simple_movement_script>();
		var spear = Prefab("spear", typeof(Collider), typeof(spear_script));
		spear.GetComponent<spear_script>().spear_stuck = Prefab("spear_stuck", typeof(fake_spear_script)).transform;
		mover.spear_prefab = spear;
		mover.saved_prefab = Prefab("saved", typeof(show_saved), typeof(die_timer_script));

		var world = hunter.GetComponent<biomeGenerator>();
		var terrain = Prefab("terrain", typeof(Collider));
		// The stub Collider is a box of this size around the object's position, so the terrain
		// acts as a 1600 by 1600 slab, 2 thick, for overlaps and raycasts.
		terrain.GetComponent<Collider>().size = new Vector3(1600, 2, 1600);
		world.terrain_prefab = terrain.transform;
		world.glacier_prefab = Prefab("glacier").transform;
		world.objectMappings = new[] { EObjectTypes.Rocks1, EObjectTypes.Rocks2, EObjectTypes.Rocks3, EObjectTypes.Rocks4 }
			.Select(t => new BiomeObjectMapItem { type = t, @object = Prefab("rock").transform }).ToArray();
		// Generated spawners stand at height 100; the animals belong on the ground at 1.
		var yak = Animal<yak_ai_script>("yak");
		world.enemyMappings = new[] {
			new BiomeEnemyMapItem { type = EEnemyTypes.Yak, @object = Spawner(yak, -99).transform },
			new BiomeEnemyMapItem { type = EEnemyTypes.Wolf, @object = Spawner(Animal<wolf_ai_script>("wolf"), -99).transform },
			new BiomeEnemyMapItem { type = EEnemyTypes.Seal, @object = Spawner(Animal<seal_ai_script>("seal"), -99).transform } };
		world.biomeRows = world.biomeColumns = 15;
		world.mapSize = new Rect(-1000, 0, 4000, 4000);
		world.numClumpers = 4; world.numObjects = 40; world.numSpawners = 30;
		world.blacklistedAreas = new Rect[0];

		var aimer = Make("Untagged", new Vector3(0, 0, 100), typeof(aim_mouse_follow));
		new GameObject { name = "Aimer" }.transform.parent = aimer.transform;
		// The camera sits 26 above the hunter's x and z and is pitched 60 degrees down about x.
		var camera = Make("MainCamera", new Vector3(0, 26, 100), typeof(Camera), typeof(follow_man));
		camera.GetComponent<follow_man>().target = hunter.transform;
		camera.transform.rotation = Quaternion.Euler(60, 0, 0);

		// Built with Make, not Prefab, so this spawner stays in the scene and runs from the first
		// frame, 20 units ahead of the hunter on z.
		var yaks = Make("spawner", new Vector3(0, 1, 120), typeof(spawner)).GetComponent<spawner>();
		yaks.enemy_prefab = yak;
		yaks.average_spawn_time = 2; yaks.random_spawn_time = 1; yaks.range = 5; yaks.max_spawned = 3;

		string line;
		for (int second = 1; (line = Console.ReadLine()) != null; second++)
		{
			// Splits on spaces and commas and drops empty pieces. For example, "w, mouse0" gives
			// ["w", "mouse 0"], the second being the name Input.GetMouseButton looks up.
			var controls = line.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries).Select(c => c == "mouse0" ? "mouse 0" : c).ToList();
			// Hold also marks each control as pressed, so the first frame of the second reports it
			// through GetKeyDown.
			controls.ForEach(Host.Hold);
			Host.Heard.Clear();
			// 50 frames of 0.02 seconds make exactly one second per input line.
			for (int frame = 0; frame < 50; frame++)
			{
				// Releasing before the last frame makes that frame see GetKeyUp. A control named
				// on consecutive lines is therefore released and pressed again each second.
				if (frame == 49) controls.ForEach(Host.Release);
				Host.Frame(0.02f);
				// Host.Frame sets the level name only after unloading the whole scene, so nothing
				// is left to play and the run stops.
				if (Application.loadedLevelName != null)
				{
					Console.WriteLine("level: " + Application.loadedLevelName);
					return;
				}
			}
			Console.WriteLine(Status(second, hunter));
		}
	}

	static string Status(int second, GameObject hunter)
	{
		// Frame clears Drawn before calling OnGUI, so only labels from the final frame appear.
		// Newlines are removed to keep the status on one line.
		var labels = Host.Drawn.Where(d => d.text != null).Select(d => d.text.Replace("\n", ""));
		// When the hunter has been destroyed, its implicit bool is false and no animals are
		// listed.
		var near = new[] { "yak", "wolf", "seal" }.SelectMany(GameObject.FindGameObjectsWithTag)
			.Where(a => hunter && Vector3.Distance(a.transform.position, hunter.transform.position) < 50)
			.Select(a => a.tag + " " + (animations.FirstOrDefault(a.GetComponent<Animation>().IsPlaying) ?? "-")
				+ string.Format(CultureInfo.InvariantCulture, " at {0:F1}", Vector3.Distance(a.transform.position, hunter.transform.position)));
		// InvariantCulture keeps a point as the decimal mark. {0,3} right-aligns the second, so
		// second 7 prints as "  7s".
		return string.Format(CultureInfo.InvariantCulture, "{0,3}s | {1} | warmth {2:F1} stamina {3:F1} | coat {4} | spear {5} | heard: {6} | near: {7}",
			second, string.Join(" ", labels), backpack.warmth, backpack.stamina, backpack.on ? "on" : "off",
			simple_movement_script.spear ? "in hand" : "thrown", string.Join(" ", Host.Heard.Distinct()), string.Join(", ", near));
	}
}
