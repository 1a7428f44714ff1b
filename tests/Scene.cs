using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The stand-in's scene is shared, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty scene with the game's shared state as a new start leaves it, and
/// builds the objects its job needs.
/// </summary>
public abstract class SceneTest
{
	protected SceneTest()
	{
		Host.Reset();
		Screen.width = 1200; Screen.height = 800;
		backpack.warmth = backpack.stamina = 100; backpack.cold_factor = 1;
		backpack.skins = backpack.skins2 = backpack.meat2 = 0; backpack.meat = 10; backpack.on = true; backpack.drop_now = false;
		simple_movement_script.spear = true; simple_movement_script.range = 0; simple_movement_script.fire_shown = false;
		screen_fade_script.year = 1; mammoth_manager.num_killed = 0;
	}

	protected static GameObject Make(string tag, Vector3 position, params Type[] components)
	{
		var g = new GameObject { tag = tag };
		g.transform.position = position;
		foreach (var t in components) g.AddComponent(t.Name);
		return g;
	}

	protected static GameObject Prefab(string tag, params Type[] components)
	{
		var g = Make(tag, Vector3.zero, components);
		g.name = tag;
		Host.Prefab(g);
		return g;
	}

	protected static void Near(double expected, double actual, double tolerance = 0.05)
	{
		Assert.InRange(actual, expected - tolerance, expected + tolerance);
	}

	/// <summary>Sets a script's private field, such as a random offset its Start rolled.</summary>
	protected static void Set(object script, string field, object value)
	{
		script.GetType().GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(script, value);
	}

	/// <summary>Runs for the given time and returns what went to standard error: what the scripts threw, and Debug.Log.</summary>
	protected static string Errors(float seconds)
	{
		var stderr = Console.Error;
		var log = new System.IO.StringWriter();
		Console.SetError(log);
		try { Host.Run(seconds); } finally { Console.SetError(stderr); }
		return log.ToString();
	}

	protected static Texture2D Tex(string name) { return new Texture2D(1, 1) { name = name }; }
	protected static AudioClip Clip(string name) { return new AudioClip { name = name, length = 1 }; }
	protected static int Count(string tag) { return GameObject.FindGameObjectsWithTag(tag).Length; }
	protected static bool Drawn(string texture) { return Host.Drawn.Any(d => d.texture == texture); }
	protected static string[] Labels() { return Host.Drawn.Where(d => d.text != null).Select(d => d.text).ToArray(); }

	/// <summary>Holds a control for the given time, then lets it go and runs one more frame.</summary>
	protected static void Press(string control, float seconds = 0.02f)
	{
		Host.Hold(control);
		Host.Run(seconds);
		Host.Release(control);
		Host.Frame(0.02f);
	}
}
