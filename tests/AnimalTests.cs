/*
 * Exercises the four animal AI scripts, the villager script and spear parenting, rebuilding the
 * scene for each case. Animal<T> resets the host, places the hunter far out on +z and the animal
 * at the origin, fills the script's public fields with prefabs and clips named after those fields,
 * runs one frame, then moves the hunter to the case's distance. The tests then run simulated time
 * and check which animation plays, distances and object counts. Gap, Spear, AssertDead and Touch
 * read the player and animal fields, so each must follow an Animal call.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class AnimalTests : SceneTest
{
	/// <summary>
	/// Set by the latest Animal call and overwritten by the next one.
	/// </summary>
	GameObject player, animal;

	/// <summary>An animal at the origin facing +z, as its prefab holds it, and the hunter at z.</summary>
	T Animal<T>(string tag, float playerZ) where T : MonoBehaviour
	{
		// Each call resets again, so a test that builds several animals in turn starts each case
		// in a fresh scene.
		Host.Reset();
		// The hunter stays at z = 100 for the set-up frame and reaches playerZ only afterwards.
		player = Make("Player", new Vector3(0, 0, 100), typeof(Collider));
		animal = Make(tag, Vector3.zero, typeof(Animation), typeof(AudioSource), typeof(Collider), typeof(Rigidbody), typeof(T));
		var script = animal.GetComponent<T>();
		// Fields are filled by type: a Transform field gets the transform of a prefab tagged with
		// the field's name, except one named spear, which is left alone; GameObject fields get
		// such a prefab and AudioClip fields a clip of that name.
		foreach (var f in typeof(T).GetFields())
		{
			if (f.FieldType == typeof(Transform) && f.Name != "spear") f.SetValue(script, Prefab(f.Name).transform);
			if (f.FieldType == typeof(GameObject)) f.SetValue(script, Prefab(f.Name));
			if (f.FieldType == typeof(AudioClip)) f.SetValue(script, Clip(f.Name));
		}
		Host.Frame(0.02f);
		player.transform.position = new Vector3(0, 0, playerZ);
		return script;
	}

	float Gap(GameObject from) { return (from.transform.position - animal.transform.position).magnitude; }
	bool Playing(string name) { return animal.GetComponent<Animation>().IsPlaying(name); }

	/// <summary>
	/// Passes only if, one frame after a spear lands on the animal, no spear-tagged object is left
	/// and exactly one spear_parent exists.
	/// </summary>
	void Spear()
	{
		Make("spear", animal.transform.position, typeof(Collider));
		Host.Frame(0.02f);
		Assert.Equal(0, Count("spear"));
		Assert.Equal(1, Count("spear_parent"));
	}

	/// <summary>
	/// A dead animal keeps its collider as a trigger and has lost its Rigidbody.
	/// </summary>
	void AssertDead()
	{
		Assert.True(animal.GetComponent<Collider>().isTrigger);
		Assert.Null(animal.GetComponent<Rigidbody>());
	}

	/// <summary>
	/// A null level stops after the touch checks. Otherwise, counting the 0.02 s frame and 0.1 s
	/// above, no level is loaded at 9.92 s after the touch, but the given one is at 10.12 s.
	/// </summary>
	void Touch(string level)
	{
		player.transform.position = animal.transform.position;
		Host.Frame(0.02f);
		Assert.Equal(1, Count("rag_prefab"));
		Assert.Equal(0, Count("Player"));
		// With the hunter gone the animal has no threat and stands still, throwing nothing.
		Assert.DoesNotContain("Exception", Errors(0.1f));
		if (level == null) return;
		PlayerPrefs.SetInt("room", 1);
		Host.Run(9.8f);
		Assert.Null(Application.loadedLevelName);
		Host.Run(0.2f);
		Assert.Equal(level, Application.loadedLevelName);
	}

	[Fact]
	public void A1_TheYakIdlesWatchesMovesAwayChargesAndDies()
	{
		// Each distance lands in one state band once random_range is 0: 30 gives idle, 13.04
		// alert, 10.95 walk and 7 run. Walk is given 3 s to open the gap by more than a unit; run
		// must close it by more than one.
		foreach (var (z, state) in new[] { (30f, "idle"), (13.04f, "alert"), (10.95f, "walk"), (7f, "run") })
		{
			var yak = Animal<yak_ai_script>("yak", z);
			Set(yak, "random_range", 0);
			Host.Run(state == "walk" ? 3 : 0.5f);
			Assert.True(Playing(state), state);
			if (state == "walk") Assert.True(Gap(player) > z + 1);
			if (state == "run") Assert.True(Gap(player) < z - 1);
		}
		Assert.Contains("alert_sound", Host.Heard);

		// At 40 the hunter plays no part; die plays by 2.8 s, and the meat appears between 2.8 s
		// and 3.0 s.
		Animal<yak_ai_script>("yak", 40);
		Spear();
		Host.Run(2.8f);
		Assert.True(Playing("die"));
		Assert.Equal(0, Count("meat"));
		Host.Run(0.2f);
		Assert.Equal(1, Count("meat"));
		Assert.Equal(1, Count("skin"));
		AssertDead();

		Animal<yak_ai_script>("yak", 30);
		Touch(null);
	}

	[Fact]
	public void A1_ABearCloserThanTheHunterIsTheYaksThreatAndIsNeverCharged()
	{
		var yak = Animal<yak_ai_script>("yak", 30);
		Set(yak, "random_range", 0);
		// The bear at 7 is nearer than the hunter at 30, so after 3 s the walking yak is more than
		// 8 from the bear.
		var bear = Make("bear", new Vector3(0, 0, 7), typeof(Collider));
		Host.Run(3);
		Assert.True(Playing("walk"));
		Assert.True(Gap(bear) > 8);
	}

	[Fact]
	public void A2_TheWolfChargesByPackStalksTheCloakAndDies()
	{
		// Alone at 14.14 the wolf idles; adding a second wolf at (-10, 0, 0) starts the charge.
		Animal<wolf_ai_script>("wolf", 14.14f);
		Host.Run(0.2f);
		Assert.True(Playing("idle_fox"));
		Make("wolf", new Vector3(-10, 0, 0), typeof(Animation), typeof(wolf_ai_script));
		Host.Run(0.5f);
		Assert.True(Playing("run_fox"));
		Assert.True(Gap(player) < 13);

		// At top speed (over 2) a charge holds its line instead of turning away.
		var wolf = Animal<wolf_ai_script>("wolf", 12);
		player.transform.position = new Vector3(2, 0, 12);
		// State 3 is set directly and ram_speed forced above 2; a yaw within 0 to 90 means it
		// still faces roughly +z although the hunter is off to the side at x = 2.
		wolf.state = 3;
		Set(wolf, "ram_speed", 2.2f);
		Host.Run(0.3f);
		Assert.InRange(wolf.transform.rotation.eulerAngles.y, 0, 90);

		// A wolf 11.5 units from the nearest wolf walks to it until it is within about 11.
		wolf = Animal<wolf_ai_script>("wolf", -30);
		Make("wolf", new Vector3(0, 0, 11.5f));
		Host.Run(0.2f);
		// State 5 goes with the stalk_fox animation.
		Assert.Equal(5, wolf.state);
		Assert.True(Playing("stalk_fox"));
		Host.Run(1);
		Assert.True(Playing("idle_fox"));

		Animal<wolf_ai_script>("wolf", 31.6f);
		// The cloak starts about 14.87 away, the square root of 5² + 14²; being under 14.5 after
		// 0.5 s shows the wolf closed in on it.
		var cloak = Make("cloak", new Vector3(5, 0, 14), typeof(Collider));
		Host.Run(0.5f);
		Assert.True(Playing("stalk_fox"));
		Assert.True(Gap(cloak) < 14.5f);

		Animal<wolf_ai_script>("wolf", 40);
		Spear();
		// The wolf drops its skin and plays die_fox in the spear's own frame, but AssertDead holds
		// only after one more frame.
		Assert.Equal(1, Count("skin"));
		Assert.True(Playing("die_fox"));
		Host.Frame(0.02f);
		AssertDead();

		Animal<wolf_ai_script>("wolf", 30);
		Touch("test_scene");
	}

	[Fact]
	public void A3_TheSealWatchesFleesAndDropsMeat()
	{
		foreach (var (z, state) in new[] { (17.3f, "Idle"), (9.48f, "Alert"), (7f, "Run") })
		{
			var seal = Animal<seal_ai_script>("seal", z);
			// Sight and avoid ranges are widened so 17.3, 9.48 and 7 fall in the idle, alert and
			// run bands.
			seal.sight_range = 100; seal.avoid_range = 80;
			Host.Run(0.5f);
			Assert.True(Playing(state), state);
			Host.Run(2.5f);
			if (state == "Run") Assert.True(Gap(player) > 8);
		}

		Animal<seal_ai_script>("seal", 20);
		Spear();
		// A speared seal drops meat at once and sets the saved lifestage to 1.
		Assert.Equal(1, Count("meat"));
		Assert.Equal(1, PlayerPrefs.GetInt("lifestage"));
		Host.Frame(0.02f);
		AssertDead();

		Animal<seal_ai_script>("seal", 40);
		// A bear on the seal takes it the same frame: one meat appears and the seal's tag becomes
		// none.
		Make("bear", Vector3.zero, typeof(Collider));
		Host.Frame(0.02f);
		Assert.Equal(1, Count("meat"));
		Assert.Equal("none", animal.tag);
		Object.Destroy(player);
		Assert.DoesNotContain("Exception", Errors(0.1f));
	}

	[Fact]
	public void A3_ABearNearTheSealIsFledWhileTheHunterIsWithinRange()
	{
		var seal = Animal<seal_ai_script>("seal", 20);
		seal.sight_range = 100; seal.avoid_range = 80;
		// The bear, 7 away on x, is fled while the hunter at 20 is within sight, ending more than
		// 8 from the bear.
		var bear = Make("bear", new Vector3(7, 0, 0));
		Host.Run(0.5f);
		Assert.True(Playing("Run"));
		Host.Run(2.5f);
		Assert.True(Gap(bear) > 8);
	}

	[Fact]
	public void A4_TheMammothChargesDiesOnASpearAndKillsOnContact()
	{
		Animal<wooly_ai_script>("mammoth", 20);
		Host.Run(0.5f);
		Assert.True(Playing("charge"));
		// The distance charged freely in 0.5 s, taken as the baseline for the drift case.
		float free = animal.transform.position.z;
		Assert.True(free > 2);

		Animal<wooly_ai_script>("mammoth", 20);
		Make("drift", Vector3.zero, typeof(Collider)).GetComponent<Collider>().size = new Vector3(100, 100, 100);
		GameObject.FindWithTag("drift").GetComponent<Collider>().isTrigger = true;
		Host.Run(0.5f);
		// Inside the drift trigger the test expects half the free distance plus 0.055; a free run
		// of 3 would give about 1.555.
		Near(free / 2 + 0.02 * 5.5 / 2, animal.transform.position.z, 0.1);

		// A single dying clip replaces the sounds so Host.Heard can check it.
		Animal<wooly_ai_script>("mammoth", 40).sounds = new[] { Clip("dying") };
		Spear();
		// A second spear in the dying charge counts no second kill.
		Make("spear", animal.transform.position, typeof(Collider));
		Host.Frame(0.02f);
		// One kill and one spear_parent even after two spears.
		Assert.Equal(1, mammoth_manager.num_killed);
		Assert.Equal(1, Count("spear_parent"));
		Host.Run(1.78f);
		Assert.True(Playing("Die"));
		Assert.Contains("dying", Host.Heard);
		Assert.Equal(1, Count("meat"));
		Assert.Equal(1, Count("skin"));
		AssertDead();

		Animal<wooly_ai_script>("mammoth", 30);
		player.GetComponent<Collider>().isTrigger = true;
		Touch("test_scene");
	}

	[Fact]
	public void A5_ASpearedVillagerIsReplacedByItsPrefab()
	{
		// The villager's collider is a trigger; a stone leaves it standing, and only a spear
		// replaces it with the body prefab at its position and 90° yaw.
		var villager = Make("villager", new Vector3(3, 0, 4), typeof(Collider), typeof(Villager));
		villager.transform.rotation = Quaternion.Euler(0, 90, 0);
		villager.GetComponent<Collider>().isTrigger = true;
		villager.GetComponent<Villager>().thePrefab = Prefab("body");
		Make("stone", new Vector3(3, 0, 4), typeof(Collider));
		Host.Frame(0.02f);
		Assert.Equal(0, Count("body"));
		Make("spear", new Vector3(3, 0, 4), typeof(Collider));
		Host.Frame(0.02f);
		Assert.False(villager);
		var body = GameObject.FindWithTag("body");
		Assert.Equal(new Vector3(3, 0, 4), body.transform.position);
		Near(90, body.transform.rotation.eulerAngles.y, 0.01);
	}

	[Fact]
	public void A6_ASpearInAnAnimalStaysWithTheNearest()
	{
		var yak = Make("yak", new Vector3(2, 0, 0));
		Make("seal", new Vector3(0, 0, 1.5f));
		Make("mammoth", new Vector3(10, 0, 0));
		// From (1, 0, 0) the yak is 1 away, the seal about 1.80 and the mammoth 9, so the spear
		// parents to the yak and moves 5 along with it.
		var spear = Make("spear2", new Vector3(1, 0, 0), typeof(parent_to_enemy_script));
		Host.Frame(0.02f);
		Assert.Equal(yak.transform, spear.transform.parent);
		yak.transform.position = new Vector3(7, 0, 0);
		Assert.Equal(new Vector3(6, 0, 0), spear.transform.position);
	}

	[Fact]
	public void AngleRotateTurnsTheShortWayAndCycleWraps()
	{
		var g = new GameObject();
		// Called through dynamic because the four scripts share no declared type.
		foreach (var s in new MonoBehaviour[] { g.AddComponent<yak_ai_script>(), g.AddComponent<wolf_ai_script>(), g.AddComponent<seal_ai_script>(), g.AddComponent<wooly_ai_script>() })
		{
			dynamic ai = s;
			// 350 to 10 by 5 crosses 0 to reach 355, 10 to 350 gives 5, and a step larger than the
			// gap stops at the target; cycle maps 190 to -170 and -200 to 160 within -180 to 180.
			Assert.Equal(355f, Convert.ToSingle(ai.angle_rotate(350f, 10f, 5f)));
			Assert.Equal(5f, Convert.ToSingle(ai.angle_rotate(10f, 350f, 5f)));
			Assert.Equal(10f, Convert.ToSingle(ai.angle_rotate(8f, 10f, 5f)));
			Assert.Equal(-170f, Convert.ToSingle(ai.cycle(190f, -180, 180)));
			Assert.Equal(160f, Convert.ToSingle(ai.cycle(-200f, -180, 180)));
		}
	}
}
