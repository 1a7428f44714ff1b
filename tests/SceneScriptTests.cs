/*
 * Checks scene-level game scripts by building objects with the SceneTest helpers and advancing
 * simulated time with Host.Frame and Host.Run. After each step it reads PlayerPrefs, backpack
 * statics, Host.Heard, drawn textures and Application.loadedLevelName. Timed behaviour is checked
 * just before and just after each threshold, which pins down when a script acts. Loops over cases
 * call Host.Reset at the top of each pass, so prefs, loaded levels and objects from one case do
 * not carry into the next; the village test skips the reset on purpose.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class SceneScriptTests : SceneTest
{
	[Fact]
	public void S1_TheBearFightPlaysItsSongsAndSetsRoomAndCold()
	{
		// One 0.02 s frame is enough for the manager to start the first clip and write the room
		// and cold values. loop_song's length of 2 s sets the spacing of its later plays.
		var manager = Make("Untagged", Vector3.zero, typeof(bear_manager_script)).GetComponent<bear_manager_script>();
		manager.start_song = Clip("start");
		manager.loop_song = new AudioClip { name = "loop", length = 2 };
		Host.Frame(0.02f);
		Assert.Equal(new[] { "start" }, Host.Heard);
		Assert.Equal(2, PlayerPrefs.GetInt("room"));
		Assert.Equal(1.1f, backpack.cold_factor);
		// The loop has started once 1.1 s later. Another 2 s, which matches loop_song.length,
		// brings a second play.
		Host.Run(1.1f);
		Assert.Equal(new[] { "start", "loop" }, Host.Heard);
		Host.Run(2);
		Assert.Equal(new[] { "start", "loop", "loop" }, Host.Heard);
	}

	/// <summary>
	/// Shared setup: places the manager at z 50 with the mammoth prefab, then runs one frame so its
	/// start-up writes are done before the caller checks them.
	/// </summary>
	static mammoth_manager MammothFight()
	{
		var manager = Make("Untagged", new Vector3(0, 0, 50), typeof(mammoth_manager)).GetComponent<mammoth_manager>();
		manager.mam_pref = Prefab("mammoth").transform;
		Host.Frame(0.02f);
		return manager;
	}

	[Fact]
	public void S2_TheMammothFightSpawnsAPairAfterTheFirstKillAndEndsAfterTheThird()
	{
		MammothFight();
		Assert.Equal(3, PlayerPrefs.GetInt("room"));
		Assert.Equal(1.8f, backpack.cold_factor);
		// num_killed is a static counter, so the test drives the fight by setting it instead of
		// killing mammoths. One kill is expected to spawn two mammoths, at x 10 and x -10.
		mammoth_manager.num_killed = 1;
		Host.Run(0.1f);
		var pair = GameObject.FindGameObjectsWithTag("mammoth");
		Assert.Equal(new[] { 10f, -10f }, pair.Select(m => m.transform.position.x));
		// Three kills end the fight. bosskill goes from 0 to 1 at once, but the scene load waits:
		// nothing at 9.9 s, then cut2 by 10.1 s.
		mammoth_manager.num_killed = 3;
		Host.Run(9.9f);
		Assert.Equal(1, PlayerPrefs.GetInt("bosskill"));
		Assert.Null(Application.loadedLevelName);
		Host.Run(0.2f);
		Assert.Equal("cut2", Application.loadedLevelName);
	}

	[Fact]
	public void S2_TheBossKillCountPicksTheCutScene()
	{
		// Each pair is the bosskill value before the fight and the cut scene expected after it: 1
		// gives cut3, 3 gives cut4, and both 2 and 4 give cut5.
		foreach (var (before, scene) in new[] { (1, "cut3"), (3, "cut4"), (2, "cut5"), (4, "cut5") })
		{
			Host.Reset();
			PlayerPrefs.SetInt("bosskill", before);
			MammothFight();
			mammoth_manager.num_killed = 3;
			Host.Run(10.1f);
			Assert.Equal(scene, Application.loadedLevelName);
		}
	}

	[Fact]
	public void S3_TheVillageShowsTheMoveTutorialOnce()
	{
		// There is no Host.Reset between passes. The first pass sees tutorial unset and expects
		// tut_move drawn; the second inherits tutorial = 1 from the first and expects it hidden
		// from the start.
		foreach (var first in new[] { true, false })
		{
			var village = Make("Untagged", Vector3.zero, typeof(village_control)).GetComponent<village_control>();
			village.tut_move = Tex("tut_move");
			village.wait_time = 1;
			Host.Frame(0.02f);
			Assert.Equal(0.5f, backpack.cold_factor);
			Assert.Equal(first, Drawn("tut_move"));
			Host.Run(1);
			Assert.False(Drawn("tut_move"));
			Assert.Equal(1, PlayerPrefs.GetInt("tutorial"));
			// Destroying the first village keeps it from drawing during the second pass.
			Object.Destroy(village.gameObject);
		}
	}

	[Fact]
	public void S4_DoorsSaveTheHunterAndLoadTheirScene()
	{
		// Each entry is a door script, the level it should load, and the room and integer x, y, z
		// it should save.
		var doors = new (Type, string, int, int, int, int)[] {
			(typeof(to_bear_script), "bear_fight", 2, 192, 87, 303), (typeof(to_wooly_door), "wooly_fight", 3, -7, 1, 25),
			(typeof(to_village_door), "Town", 0, -95, 5, 2994), (typeof(leave_bear_door), "test_scene", 1, 1520, 5, 340) };
		foreach (var (door, level, room, x, y, z) in doors)
		{
			Host.Reset();
			// lifestage 3 lets every door open, while the final case shows that lifestage 2 keeps
			// to_village_door shut.
			PlayerPrefs.SetInt("lifestage", 3);
			// Meat 6.7 is expected back as 6 under the "meat" key, and skins are saved under
			// "coats".
			backpack.skins = 4; backpack.meat = 6.7f;
			Make("Untagged", Vector3.zero, typeof(Collider), door).GetComponent<Collider>().isTrigger = true;
			// A yak-tagged collider alone must not trigger the door; the load only happens once a
			// Player-tagged collider appears.
			Make("yak", Vector3.zero, typeof(Collider));
			Host.Frame(0.02f);
			Assert.Null(Application.loadedLevelName);
			Make("Player", Vector3.zero, typeof(Collider));
			Host.Frame(0.02f);
			Assert.Equal(level, Application.loadedLevelName);
			Assert.Equal(new[] { 1, room, x, y, z, 4, 6 }, new[] { "load", "room", "x", "y", "z", "coats", "meat" }.Select(k => PlayerPrefs.GetInt(k)));
		}
		Host.Reset();
		PlayerPrefs.SetInt("lifestage", 2);
		Make("Untagged", Vector3.zero, typeof(Collider), typeof(to_village_door)).GetComponent<Collider>().isTrigger = true;
		Make("Player", Vector3.zero, typeof(Collider));
		Host.Frame(0.02f);
		Assert.Null(Application.loadedLevelName);
	}

	[Fact]
	public void S5_DeathReloadsTheSavedRoom()
	{
		// levels is indexed by the saved room. Rooms 0 to 3 each reload a scene and room 4 loads
		// nothing, yet load is set to 1 in every case.
		var levels = new[] { "Town", "test_scene", "bear_fight", "wooly_fight", null };
		foreach (var script in new[] { typeof(backpack), typeof(yak_ai_script), typeof(wolf_ai_script), typeof(wooly_ai_script), typeof(show_slide_after_timer) })
			for (int room = 0; room < levels.Length; room++)
			{
				Host.Reset();
				PlayerPrefs.SetInt("room", room);
				// dynamic lets each script's die method be called without a shared base type.
				dynamic dying = Prefab("Untagged", script).GetComponent(script.Name);
				dying.die();
				Host.Frame(0.02f);
				Assert.Equal(levels[room], Application.loadedLevelName);
				Assert.Equal(1, PlayerPrefs.GetInt("load"));
			}
	}

	[Fact]
	public void S6_TimedScenesMoveOnAfterTheirTimeOrOnJer()
	{
		// Both scripts must move on after about 5 s (nothing at 4.9 s, loaded by 5.1 s), or at
		// once when Jer is pressed.
		foreach (var (script, level) in new[] { (typeof(rebirth_script), "Town"), (typeof(TimeThenNextRoom), "Menu") })
		{
			foreach (var jer in new[] { false, true })
			{
				Host.Reset();
				Make("Untagged", Vector3.zero, script);
				if (jer) Press("Jer");
				else
				{
					Host.Run(4.9f);
					Assert.Null(Application.loadedLevelName);
					Host.Run(0.2f);
				}
				Assert.Equal(level, Application.loadedLevelName);
				// Only rebirth_script also resets the save: load 1, position (0, 0, 100), room 0
				// and lifestage 1.
				if (script == typeof(rebirth_script))
					Assert.Equal(new[] { 1, 0, 0, 100, 0, 1 }, new[] { "load", "x", "y", "z", "room", "lifestage" }.Select(k => PlayerPrefs.GetInt(k)));
			}
		}

		Host.Reset();
		// With room 2, the slide leads to bear_fight. It appears between 0.9 and 1.1 s
		// (time_to_wait is 1), and the level loads between 1.9 and 2.1 s.
		PlayerPrefs.SetInt("room", 2);
		var slide = Make("Untagged", Vector3.zero, typeof(show_slide_after_timer)).GetComponent<show_slide_after_timer>();
		slide.time_to_wait = 1;
		slide.slide = Tex("slide");
		Host.Run(0.9f);
		Assert.False(Drawn("slide"));
		Host.Run(0.2f);
		Assert.True(Drawn("slide"));
		Host.Run(0.8f);
		Assert.Null(Application.loadedLevelName);
		Host.Run(0.2f);
		Assert.Equal("bear_fight", Application.loadedLevelName);
	}

	[Fact]
	public void S7_TheSavedNoticeCoversTheScreenUntilItsTimerRemovesIt()
	{
		// The notice must cover a 1200 by 800 rect and be destroyed between 0.48 and 0.52 s.
		// Assert.True(notice) relies on UnityEngine.Object's implicit bool, which turns false once
		// the object is destroyed.
		var notice = Make("saved", Vector3.zero, typeof(show_saved), typeof(die_timer_script));
		notice.GetComponent<show_saved>().saved_texture = Tex("saved");
		Host.Frame(0.02f);
		Assert.Equal(new Rect(0, 0, 1200, 800), Host.Drawn.Single(d => d.texture == "saved").rect);
		Host.Run(0.46f);
		Assert.True(notice);
		Host.Run(0.04f);
		Assert.False(notice);
		Assert.Empty(Host.Drawn);
	}

	[Fact]
	public void S8_FollowersKeepToTheirTarget()
	{
		var target = Make("Player", new Vector3(1, 2, 3));
		var board = Make("Untagged", new Vector3(9, 9, 9), typeof(billboard_script)).GetComponent<billboard_script>();
		var camera = Make("Untagged", new Vector3(9, 9, 9), typeof(follow_man)).GetComponent<follow_man>();
		var north = Make("Untagged", Vector3.zero, typeof(north_pointer_script)).GetComponent<north_pointer_script>();
		var arrow = Make("Untagged", new Vector3(9, 9, 9), typeof(point_to_door)).GetComponent<point_to_door>();
		north.playa = target.transform;
		// The targets of board, camera and arrow are still unset here, so none of them may move
		// from (9, 9, 9).
		Host.Frame(0.02f);
		Assert.Equal(new Vector3(9, 9, 9), board.transform.position);
		Assert.Equal(new Vector3(9, 9, 9), camera.transform.position);
		Assert.Equal(new Vector3(9, 9, 9), arrow.transform.position);
		board.playa = camera.target = arrow.playa = target.transform;
		arrow.target = Make("door", new Vector3(101, 50, 9)).transform;
		// Moving the target to (1, 2, 2) reveals each follower's offset: the board sits on it, the
		// camera 25 above, the north pointer 6.4 ahead in z and the arrow 0.4 above.
		target.transform.position = new Vector3(1, 2, 2);
		Host.Frame(0.02f);
		Assert.Equal(new Vector3(1, 2, 2), board.transform.position);
		Assert.Equal(new Vector3(1, 27, 2), camera.transform.position);
		Assert.Equal(new Vector3(1, 2, 8.4f), north.transform.position);
		Assert.Equal(new Vector3(1, 2.4f, 2), arrow.transform.position);
		// The arrow's yaw is checked to within 0.01 degrees, and its pitch must stay 0 even though
		// the door is higher than the arrow.
		Near(225, arrow.transform.rotation.eulerAngles.y, 0.01);
		Near(0, arrow.transform.rotation.eulerAngles.x, 0.01);
	}
}
