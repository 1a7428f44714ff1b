/*
 * Exercises the hunter's scripts: backpack for warmth, stamina, stock, the coat, the HUD and
 * tutorial alerts, simple_movement_script for walking, saving and throwing, aim_mouse_follow, the
 * spear scripts, fire_Script and the renderer toggles. Hunter builds the player with a backpack
 * whose prefabs, sound and texture fields are filled by name, and optionally adds a mover with its
 * spear prefabs. Most of this state is static on backpack and simple_movement_script, so tests set
 * those statics before running frames and read them afterwards rather than going through the
 * components.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class PlayerTests : SceneTest
{
	/// <summary>
	/// Set by the latest Hunter call; mover is not assigned when withMover is false.
	/// </summary>
	GameObject player;
	backpack pack;
	simple_movement_script mover;

	/// <summary>The hunter as the hunting ground holds him, with the prefabs his scripts name.</summary>
	void Hunter(float x = 0, float y = 1, float z = 0, bool withMover = true)
	{
		player = Make("Player", new Vector3(x, y, z), typeof(Collider), typeof(backpack));
		pack = player.GetComponent<backpack>();
		pack.rag_prefab = Prefab("rag");
		pack.coat_prefab = Prefab("cloak", typeof(Collider));
		pack.drop_snd = Clip("drop");
		// Every public field assignable to Texture gets a texture named after the field, so the
		// HUD checks can match drawn textures by those names.
		foreach (var f in typeof(backpack).GetFields().Where(f => typeof(Texture).IsAssignableFrom(f.FieldType)))
			f.SetValue(pack, Tex(f.Name));
		if (!withMover) return;
		mover = (simple_movement_script)player.AddComponent("simple_movement_script");
		var spear = Prefab("spear", typeof(Collider), typeof(spear_script));
		// The spear's stuck form is a spear2 prefab with fake_spear_script, the same kind of
		// object P11 places by hand.
		spear.GetComponent<spear_script>().spear_stuck = Prefab("spear2", typeof(Collider), typeof(fake_spear_script)).transform;
		mover.spear_prefab = spear;
		mover.saved_prefab = Prefab("saved");
		mover.step_snd = Clip("step");
		mover.tut_fire = Tex("tut_fire");
	}

	[Fact]
	public void P1_WarmthDrainsAtTheCommentedRatesThenStaminaThenTheHunterDies()
	{
		Hunter(withMover: false);
		Host.Frame(0.02f);
		// Per-second drain: coat on with no skins 1.02, coat on with 50 skins 0.02, coat off 2.5;
		// with the coat on and no skins, 10 s gives 100 - 10.2 = 89.8.
		foreach (var (on, skins, rate) in new[] { (true, 0f, 1.02), (true, 50f, 0.02), (false, 50f, 2.5) })
		{
			backpack.on = on; backpack.skins = skins; backpack.warmth = 100;
			Host.Run(10);
			Near(100 - 10 * rate, backpack.warmth);
		}
		// A cold factor of 2 takes 50 warmth in 10 s while stamina stays at 100.
		backpack.cold_factor = 2;
		backpack.warmth = 100;
		Host.Run(10);
		Near(50, backpack.warmth);
		Near(100, backpack.stamina);
		// With warmth at 0, stamina falls 1 per second (5 to 3 in 2 s); by 5.1 s it is gone and
		// the hunter is replaced by a rag.
		backpack.warmth = 0; backpack.stamina = 5;
		Host.Run(2);
		Assert.Equal(0, backpack.warmth);
		Near(3, backpack.stamina);
		Host.Run(3.1f);
		Assert.Equal(1, Count("rag"));
		Assert.Equal(0, Count("Player"));
	}

	[Fact]
	public void P2_TheCoatDropsAfterSpaceAndIsPickedUpOnlyNearby()
	{
		Hunter(withMover: false);
		// Dropping plays the sound at once, but the cloak appears only between 0.74 s and 0.94 s
		// after the press began, and the carried meat2 and skins2 are emptied.
		backpack.meat2 = backpack.skins2 = 3;
		Press("space");
		Assert.Contains("drop", Host.Heard);
		Host.Run(0.7f);
		Assert.Equal(0, Count("cloak"));
		Host.Run(0.2f);
		Assert.Equal(1, Count("cloak"));
		Assert.False(backpack.on);
		Assert.Equal(0, backpack.meat2 + backpack.skins2);
		var coat = GameObject.FindGameObjectWithTag("cloak");
		// The hunter stands at (0, 1, 0): a coat 6 away is out of reach, one 5 away is picked up.
		coat.transform.position = new Vector3(6, 1, 0);
		Press("space");
		Assert.False(backpack.on);
		Assert.Equal(1, Count("cloak"));
		coat.transform.position = new Vector3(5, 1, 0);
		Press("space");
		Assert.True(backpack.on);
		Assert.Equal(0, Count("cloak"));
	}

	[Fact]
	public void P3_EatingRestoresStaminaAndWarmthAndSavesTheMeat()
	{
		Hunter(withMover: false);
		Host.Frame(0.02f);
		backpack.stamina = 50; backpack.warmth = 50; backpack.skins = 7;
		// One bite adds 30 stamina and 10 warmth, takes one meat and stores the count under the
		// meat key.
		Press("q");
		Near(80, backpack.stamina);
		Near(60, backpack.warmth);
		Assert.Equal(9, backpack.meat);
		Assert.Equal(9, PlayerPrefs.GetInt("meat"));
		// From 95, stamina stops at exactly 100.
		backpack.stamina = 95; backpack.warmth = 95;
		Press("q");
		Assert.Equal(100, backpack.stamina);
		Near(100, backpack.warmth);
		// With the coat off and one carried piece, eating leaves meat at 7 and meat2 at 0; a
		// further press with nothing carried changes nothing, and with the coat on, meat does not
		// go below 0.
		backpack.on = false; backpack.meat2 = 1; backpack.stamina = 50;
		Press("q");
		Assert.Equal(7, backpack.meat);
		Assert.Equal(0, backpack.meat2);
		Press("q");
		Assert.Equal(7, backpack.meat);
		backpack.on = true; backpack.meat = 0;
		Press("q");
		Assert.Equal(0, backpack.meat);
	}

	[Fact]
	public void P4_TheHudShowsStockColdCompassMapAndTutorial()
	{
		Hunter(withMover: false);
		backpack.meat = 9; backpack.skins = 3;
		player.transform.rotation = Quaternion.Euler(0, 90, 0);
		Host.Frame(0.02f);
		// With the coat on, stock reads out of 50; without it, the carried meat2 and skins2 read
		// out of 4.
		Assert.Equal(new[] { "Food: \n9/50", "Pelts: \n3/50" }, Labels());
		Assert.False(Drawn("cold_overlay"));
		var compass = Host.Drawn.Single(d => d.texture == "compass_tex");
		// At 90° yaw the compass matrix has 0 at [0,0] and 1 at [1,0].
		Near(0, compass.matrix[0, 0], 0.001);
		Near(1, compass.matrix[1, 0], 0.001);
		backpack.on = false; backpack.meat2 = 2; backpack.skins2 = 1; backpack.warmth = 15;
		Host.Frame(0.02f);
		Assert.Equal(new[] { "Food: \n2/4", "Pelts: \n1/4" }, Labels());
		// At warmth 15 the cold overlay is drawn at about half alpha; at 100 it was not drawn.
		Near(0.5, Host.Drawn.Single(d => d.texture == "cold_overlay").color.a, 0.01);
		Host.Hold("m"); Host.Hold("t");
		Host.Frame(0.02f);
		Assert.True(Drawn("map_texture") && Drawn("man_texture") && Drawn("tut_texture"));
		Host.Release("m"); Host.Release("t");
		Host.Frame(0.02f);
		Assert.False(Drawn("map_texture") || Drawn("tut_texture"));
	}

	[Fact]
	public void P5_TutorialAlertsShowOneAtATimeAndGoOnAKeyAfterTenSeconds()
	{
		Hunter(withMover: false);
		Host.Frame(0.02f);
		// Warmth 40 brings up a single alert, tut_need_coat.
		backpack.warmth = 40; backpack.stamina = 80;
		Host.Frame(0.02f);
		Assert.Equal(1, Count("tut"));
		Assert.True(Drawn("tut_need_coat"));
		// Before 10 s have passed, a key does not clear the alert.
		Press("x");
		Assert.Equal(1, Count("tut"));
		Host.Run(10);
		// After 10 s a mouse click clears it and stores tutorial step 1; the next alert, tut_eat,
		// follows, and after its own 10.1 s the x key clears it, storing step 2 and leaving no
		// alert.
		Host.Hold("mouse 0"); Host.Frame(0.02f); Host.Release("mouse 0"); Host.Frame(0.02f);
		Assert.Equal(1, PlayerPrefs.GetInt("tutorial"));
		Host.Frame(0.02f);
		Assert.Equal(1, Count("tut"));
		Assert.True(Drawn("tut_eat"));
		Host.Run(10.1f);
		Press("x");
		Assert.Equal(2, PlayerPrefs.GetInt("tutorial"));
		Assert.Equal(0, Count("tut"));
	}

	[Fact]
	public void P6_TheHunterStartsFromTheSaveAndEscapeOpensTheMenu()
	{
		// Loading a save: the position is taken from x, y and z, yet the hunter lands at y 5 and y
		// is stored again as 5; load is cleared, coats become skins, and a saved meat of 7 reads
		// as 9.
		foreach (var (key, value) in new[] { ("load", 1), ("x", 10), ("y", 3), ("z", 20), ("coats", 5), ("meat", 7) }) PlayerPrefs.SetInt(key, value);
		Hunter();
		Host.Frame(0.02f);
		Assert.Equal(new Vector3(10, 5, 20), player.transform.position);
		Assert.Equal(0, PlayerPrefs.GetInt("load"));
		Assert.Equal(5, PlayerPrefs.GetInt("y"));
		Assert.Equal(5, backpack.skins);
		Assert.Equal(9, backpack.meat);
		Press("escape");
		Assert.Equal("menu", Application.loadedLevelName);
	}

	[Fact]
	public void P7_WalkingWarmsOnlyWithTheCoatAndCostsStamina()
	{
		PlayerPrefs.SetInt("coats", 50);
		Hunter();
		Host.Frame(0.02f);
		// The coats save gives 50 skins, so the coat's drain is 0.02 per second; walking with it
		// adds 4.5, giving 50 + 2 × 4.48 = 58.96 after 2 s, while stamina falls 0.5 per second.
		backpack.warmth = 50;
		Host.Hold("w");
		Host.Run(2);
		Near(50 + 2 * (4.5 - 0.02), backpack.warmth);
		Near(99, backpack.stamina);
		Assert.Contains("step", Host.Heard);
		Assert.True(player.GetComponent<AudioSource>().isPlaying);
		// Without the coat, walking warms nothing: 2 s at the 2.5 drain takes 5.
		backpack.on = false;
		Host.Run(2);
		Near(58.96 - 5, backpack.warmth);
		Host.Release("w");
		Host.Frame(0.02f);
		Assert.False(player.GetComponent<AudioSource>().isPlaying);
	}

	[Fact]
	public void P8_ALongChargeThrowsTheSpearAndAShortOneCancels()
	{
		Hunter();
		Host.Frame(0.02f);
		backpack.on = false;
		// A 0.3 s charge cancels: the hunter can move, is not throwing and range is back to 0.
		Press("mouse 0", 0.3f);
		Assert.False(mover.can_move == false || simple_movement_script.throwing);
		Assert.Equal(0, simple_movement_script.range);
		// After a 1 s charge the spear is still in hand 0.3 s after release and thrown within the
		// next 0.1 s.
		Press("mouse 0", 1);
		Host.Run(0.3f);
		Assert.Equal(0, Count("spear"));
		Assert.True(simple_movement_script.spear);
		Host.Run(0.1f);
		Assert.Equal(1, Count("spear"));
		Assert.False(simple_movement_script.spear);
	}

	[Fact]
	public void P9_TheAimFollowsTheMouseOnTheGroundWithinRange()
	{
		Hunter(withMover: false);
		var camera = Make("MainCamera", new Vector3(0, 100, 0), typeof(Camera));
		camera.transform.rotation = Quaternion.Euler(90, 0, 0);
		Make("ground", new Vector3(0, -1, 0), typeof(Collider)).GetComponent<Collider>().size = new Vector3(1000, 2, 1000);
		var aimer = Make("Untagged", Vector3.zero, typeof(aim_mouse_follow));
		new GameObject { name = "Aimer" }.transform.parent = aimer.transform;
		// The mouse over the ground point (10, 0, 0).
		Input.mousePosition = new Vector3(600 + 600 * 0.1f / (float)(Math.Tan(Math.PI / 6) * 1.5), 400, 0);
		// A range of 30 leaves the aim on the point; a range of 5 pulls it back to x = 5.
		simple_movement_script.range = 30;
		Host.Frame(0.02f);
		Near(10, aim_mouse_follow.aim_point.x);
		Near(0, aim_mouse_follow.aim_point.y);
		simple_movement_script.range = 5;
		Host.Frame(0.02f);
		Near(5, aim_mouse_follow.aim_point.x);
		Near(0, aim_mouse_follow.aim_point.z);
		// Once the hunter is destroyed, later frames must raise no exception.
		Object.Destroy(player);
		Assert.DoesNotContain("Exception", Errors(0.1f));
	}

	[Fact]
	public void P10_TheSpearFliesAtTheAimDipsAndComesBack()
	{
		Hunter(withMover: false);
		var prefab = Prefab("spear", typeof(Collider), typeof(spear_script));
		prefab.GetComponent<spear_script>().spear_stuck = Prefab("stuck").transform;
		prefab.GetComponent<spear_script>().throw_snd = Clip("throw");
		aim_mouse_follow.aim_point = new Vector3(100, 3, 0);
		simple_movement_script.spear = false;
		var spear = (GameObject)Object.Instantiate(prefab, new Vector3(0, 3, 0), Quaternion.identity);
		// The spear holds y = 3 for 0.4 s, reaching about x = 14, then dips below 2.5 by 0.7 s;
		// within 3 more s it is removed and the hunter has it back.
		Host.Run(0.4f);
		Assert.Contains("throw", Host.Heard);
		Near(14, spear.transform.position.x, 0.1);
		Near(3, spear.transform.position.y, 0.001);
		Host.Run(0.3f);
		Assert.True(spear.transform.position.y < 2.5f);
		Host.Run(3);
		Assert.False(spear);
		Assert.True(simple_movement_script.spear);

		// Kept near the hunter, it flies on until its 26 seconds are up.
		simple_movement_script.spear = false;
		spear = (GameObject)Object.Instantiate(prefab, new Vector3(0, 3, 0), Quaternion.identity);
		// 1305 frames are 26.1 s; the spear must still exist through frame 1294, which is 25.88 s.
		for (int frame = 1; frame <= 1305; frame++)
		{
			player.transform.position = spear.transform.position - new Vector3(0, 2, 0);
			Host.Frame(0.02f);
			if (frame < 1295) Assert.True(spear);
		}
		Assert.False(spear);
		Assert.True(simple_movement_script.spear);

		simple_movement_script.spear = false;
		// A terrain below makes the spear stick: it becomes one stuck object and the hunter stays
		// without it.
		Make("terrain", new Vector3(0, -1, 0), typeof(Collider)).GetComponent<Collider>().size = new Vector3(1000, 2, 1000);
		spear = (GameObject)Object.Instantiate(prefab, new Vector3(0, 3, 0), Quaternion.identity);
		Host.Run(3);
		Assert.False(spear);
		Assert.Equal(1, Count("stuck"));
		Assert.False(simple_movement_script.spear);

		// With the hunter gone, a spear in flight and one stuck in the ground throw nothing.
		Object.Instantiate(prefab, new Vector3(0, 3, 0), Quaternion.identity);
		Make("spear2", new Vector3(30, 0, 0), typeof(fake_spear_script));
		Object.Destroy(player);
		Assert.DoesNotContain("Exception", Errors(0.1f));
	}

	[Fact]
	public void P11_AStuckSpearIsPickedUpNearbyOrComesBackAfter26Seconds()
	{
		Hunter();
		Host.Frame(0.02f);
		simple_movement_script.spear = false;
		// The near spear is 3 from the hunter at (0, 1, 0), the square root of 4 + 1 + 4, and is
		// gone within two frames; the far one lasts past 25.5 s and returns by 26.1 s.
		var far = Make("spear2", new Vector3(30, 0, 0), typeof(fake_spear_script));
		Make("spear2", new Vector3(2, 0, 2), typeof(fake_spear_script));
		Host.Frame(0.02f);
		Host.Frame(0.02f);
		Assert.Equal(1, Count("spear2"));
		Assert.True(simple_movement_script.spear);
		simple_movement_script.spear = false;
		Host.Run(25.5f);
		Assert.True(far);
		Assert.False(simple_movement_script.spear);
		Host.Run(0.6f);
		Assert.False(far);
		Assert.True(simple_movement_script.spear);

		simple_movement_script.spear = false;
		// A trigger spear2 on the hunter is also picked up within two frames.
		Make("spear2", new Vector3(0, 1, 0), typeof(Collider)).GetComponent<Collider>().isTrigger = true;
		Host.Frame(0.02f); Host.Frame(0.02f);
		Assert.Equal(0, Count("spear2"));
		Assert.True(simple_movement_script.spear);
	}

	[Fact]
	public void P12_PickUpsCountEveryOneWithTheCoatAndFourEachWithout()
	{
		Hunter();
		Host.Frame(0.02f);
		foreach (var on in new[] { true, false })
		{
			backpack.on = on; backpack.meat = backpack.skins = 0; backpack.meat2 = backpack.skins2 = 0;
			// Six of each item land on the hunter; with the coat all six count, without it each
			// stops at 4 and two meat stay in the scene.
			for (int i = 0; i < 6; i++)
				foreach (var tag in new[] { "meat", "skin" })
				{
					Make(tag, player.transform.position, typeof(Collider)).GetComponent<Collider>().isTrigger = true;
					Host.Frame(0.02f);
				}
			Host.Frame(0.02f);
			Assert.Equal(on ? 6 : 4, backpack.meat);
			Assert.Equal(on ? 6 : 4, backpack.skins);
			Assert.Equal(on ? 0 : 2, Count("meat"));
			foreach (var left in GameObject.FindGameObjectsWithTag("meat").Concat(GameObject.FindGameObjectsWithTag("skin"))) Object.Destroy(left);
		}
	}

	[Fact]
	public void P13_ACampfireSavesTheGameAndKeepsTheHunterWarm()
	{
		// The hunter stands near a fire at (10, 2, 20); touching it stores x 10, y 5, z 20, the
		// stock and room 1, spawns a saved marker, brings warmth from 60 to 100 within 1 s and
		// shows tut_fire.
		Hunter(10.6f, 2, 20.2f);
		Host.Frame(0.02f);
		backpack.skins = 4; backpack.meat = 6; backpack.warmth = 60;
		Make("fire", new Vector3(10, 2, 20), typeof(Collider)).GetComponent<Collider>().isTrigger = true;
		Host.Frame(0.02f);
		foreach (var (key, value) in new[] { ("x", 10), ("y", 5), ("z", 20), ("coats", 4), ("meat", 6), ("room", 1) })
			Assert.Equal(value, PlayerPrefs.GetInt(key));
		Assert.Equal(1, Count("saved"));
		Host.Run(1);
		Near(100, backpack.warmth);
		Assert.True(Drawn("tut_fire"));
	}

	[Fact]
	public void P14_TheFireFlickersNearTheHunterAndFlaresAfterAHit()
	{
		Hunter(withMover: false);
		// With the hunter 5 away and no hit, the light holds at 0.1 and no flames appear.
		var fire = Make("Untagged", new Vector3(5, 1, 0), typeof(Light), typeof(Collider), typeof(fire_Script));
		fire.GetComponent<Collider>().isTrigger = true;
		fire.GetComponent<fire_Script>().flame = Prefab("flame");
		Host.Run(0.5f);
		Near(0.1, fire.light.intensity);
		Assert.Equal(0, Count("flame"));
		var bullet = Prefab("Untagged", typeof(Collider));
		// An object named bullet at the fire makes 8 to 10 flames in 1 s and raises the light to
		// about 24/30 + 0.1 ≈ 0.9.
		bullet.name = "bullet";
		Object.Instantiate(bullet, fire.transform.position, Quaternion.identity);
		Host.Run(1);
		int flames = Count("flame");
		Assert.InRange(flames, 8, 10);
		Near(24 / 30.0 + 0.1, fire.light.intensity, 0.06);
		// With the hunter 50 away, no further flames appear.
		player.transform.position = new Vector3(50, 1, 0);
		Host.Run(1);
		Assert.Equal(flames, Count("flame"));
	}

	[Fact]
	public void P15_CoatSpearAndLifestageShowOrHideTheirRenderers()
	{
		// The coat renderer follows backpack.on, the spear renderer follows
		// simple_movement_script.spear, and the third renderer shows only once the saved lifestage
		// is 1.
		var coat = Make("Untagged", Vector3.zero, typeof(Renderer), typeof(coat_on_off_script)).GetComponent<Renderer>();
		var spear = Make("Untagged", Vector3.zero, typeof(Renderer), typeof(spear_invis_script)).GetComponent<Renderer>();
		var adult = Make("Untagged", Vector3.zero, typeof(Renderer), typeof(visis_invis)).GetComponent<Renderer>();
		Host.Frame(0.02f);
		Assert.True(coat.enabled && spear.enabled);
		Assert.False(adult.enabled);
		backpack.on = false; simple_movement_script.spear = false; PlayerPrefs.SetInt("lifestage", 1);
		Host.Frame(0.02f);
		Assert.False(coat.enabled || spear.enabled);
		Assert.True(adult.enabled);
	}
}
