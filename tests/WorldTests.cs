/*
 * Checks world generation and the global timers: biomeGenerator's grid, object and spawner
 * placement and seeding, the cold factor under the player, spawner fill and dormancy, the day
 * cycle and the yearly fade. Generator builds a 15 by 15 generator with small prefab mappings, and
 * Layout flattens its result into one string so that two runs can be compared. Tests advance time
 * through Host, then count tagged objects and read statics such as backpack.cold_factor and
 * screen_fade_script.year.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class WorldTests : SceneTest
{
	static biomeGenerator Generator()
	{
		// The object is tagged Player, and W2 moves this same object to change the biome
		// underfoot.
		var g = Make("Player", new Vector3(0, 1, 100), typeof(AudioSource), typeof(biomeGenerator)).GetComponent<biomeGenerator>();
		g.terrain_prefab = Prefab("terrain").transform;
		g.glacier_prefab = Prefab("glacier").transform;
		g.objectMappings = new[] {
			new BiomeObjectMapItem { type = EObjectTypes.Rocks1, @object = Prefab("rock").transform },
			new BiomeObjectMapItem { type = EObjectTypes.BushDead, @object = Prefab("bush").transform } };
		g.enemyMappings = new[] { new BiomeEnemyMapItem { type = EEnemyTypes.Yak, @object = Prefab("yak_spawner").transform } };
		g.biomeRows = g.biomeColumns = 15;
		g.mapSize = new Rect(-1000, 0, 4000, 4000);
		g.numObjects = 40; g.numSpawners = 30; g.numClumpers = 3;
		g.blacklistedAreas = new Rect[0];
		g.load_texture = Tex("loading");
		return g;
	}

	static string Layout(biomeGenerator g)
	{
		// Keys and values are concatenated through string conversion, so equal strings mean the
		// same biome types and the same object and spawner placements in the same order.
		return string.Join(",", biomeGenerator.biomes.Cast<Biome>().Select(b => b.biomeType))
			+ string.Join(",", g.objects.Select(o => o.Key + "" + o.Value)) + string.Join(",", g.spawners.Select(s => s.Key + "" + s.Value));
	}

	[Fact]
	public void W1_GeneratesTheWorldOnFrameFiveAndRepeatsItForASeed()
	{
		PlayerPrefs.SetInt("seed", 7);
		var g = Generator();
		// 0.08 s is four 0.02 s frames: the loading texture is drawn and no terrain exists yet.
		// The next frame must produce the world.
		Host.Run(0.08f);
		Assert.True(Drawn("loading"));
		Assert.Equal(0, Count("terrain"));
		Host.Frame(0.02f);
		Assert.False(Drawn("loading"));
		Assert.Equal(6, g.generated);
		Assert.Equal(20, Count("terrain"));
		Assert.Equal(15 * 15, biomeGenerator.biomes.Length);
		Assert.Equal(g.objects.Count(o => o.Key == EObjectTypes.BushDead), Count("bush"));
		var piles = g.objects.Count(o => o.Key == EObjectTypes.Rocks1);
		// Each Rocks1 entry is expected to place a pile of 3 to 9 rocks, while each BushDead entry
		// and each Yak spawner places exactly one object.
		Assert.InRange(Count("rock"), 3 * piles, 9 * piles);
		Assert.Equal(g.spawners.Count(s => s.Key == EEnemyTypes.Yak), Count("yak_spawner"));
		Assert.True(Count("yak_spawner") > 0);
		var first = Layout(g);

		// Seed 7 must reproduce the first layout exactly, and seed 8 must change it.
		Host.Reset();
		PlayerPrefs.SetInt("seed", 7);
		g = Generator();
		Host.Run(0.1f);
		Assert.Equal(first, Layout(g));

		Host.Reset();
		PlayerPrefs.SetInt("seed", 8);
		g = Generator();
		Host.Run(0.1f);
		Assert.NotEqual(first, Layout(g));
	}

	[Fact]
	public void W1_EveryBiomeTypeIsDrawnAndPlacementsFavourTheNearestCell()
	{
		var g = Generator();
		// One object kind per biome type, so that each placement tells which cell it came from.
		g.biomeTemplateDictionary = g.biomeTemplateDictionary.Select(t => new BiomeTemplate(t.type, t.enemies, new[] { new BiomeObject((EObjectTypes)((int)t.type + 1), 1) }, 1, t.conflictingNeighbors)).ToArray();
		g.numObjects = 200; g.numSpawners = 100;
		// Called directly instead of waiting for the fifth frame.
		g.GenerateBiomeGrid();
		var cells = biomeGenerator.biomes.Cast<Biome>().ToList();
		// All 8 biome types must appear somewhere in the 225 cells.
		Assert.Equal(8, cells.Select(b => b.biomeType).Distinct().Count());
		// Villages hold no animals, so a spawner drawn there is left out.
		Assert.InRange(g.spawners.Count, 1, 99);
		// For each object, finds the cell with the nearest centre and checks whether the object's
		// kind is that cell's type plus one. More than half must match, so placement favours the
		// nearest cell without always using it.
		var fromNearest = g.objects.Count(o => (int)o.Key == (int)cells.OrderBy(b => Vector2.Distance(b.position, o.Value)).First().biomeType + 1);
		Assert.True(fromNearest > g.objects.Count / 2, fromNearest + "");
	}

	[Fact]
	public void W2_ColdFollowsTheBiomeUnderTheHunter()
	{
		var g = Generator();
		Host.Run(0.1f);
		// Each pair is a biome type and the cold factor expected while standing on one of its
		// cells.
		foreach (var pair in new[] { (EBiomeTypes.Blizzard, 1.5f), (EBiomeTypes.Tundra, 0.9f) })
		{
			// A cell well north of the first row, so that its world z matters.
			var cell = biomeGenerator.biomes.Cast<Biome>().First(b => b.biomeType == pair.Item1 && b.position.y > 1500);
			// A cell's position is a Vector2 whose y is the world z.
			g.transform.position = new Vector3(cell.position.x, 5, cell.position.y);
			Host.Frame(0.02f);
			Assert.Equal(pair.Item2, backpack.cold_factor);
		}
	}

	[Fact]
	public void W3_TheSpawnerFillsUpThenSleepsUntilTheYearComes()
	{
		var s = Make("Untagged", new Vector3(50, 0, 50), typeof(spawner)).GetComponent<spawner>();
		// With zero random time, spawns come exactly 1 s apart. max_spawned 2 caps the first fill,
		// and with years_to_go_dormant 2 the spawner stays idle in year 2 but adds a third yak in
		// year 3.
		s.average_spawn_time = 1; s.random_spawn_time = 0; s.max_spawned = 2; s.yoffset = 1; s.years_to_go_dormant = 2;
		s.enemy_prefab = Prefab("yak");
		Host.Run(1.1f);
		Assert.Equal(1, Count("yak"));
		Host.Run(5);
		Assert.Equal(2, Count("yak"));
		screen_fade_script.year = 2;
		Host.Run(2);
		Assert.Equal(2, Count("yak"));
		screen_fade_script.year = 3;
		Host.Run(1.1f);
		Assert.Equal(3, Count("yak"));
		foreach (var yak in GameObject.FindGameObjectsWithTag("yak"))
		{
			// Every yak must sit at the yoffset height and within 10 units horizontally of the
			// spawner at (50, 50).
			Assert.Equal(1, yak.transform.position.y);
			Assert.InRange(new Vector2(yak.transform.position.x - 50, yak.transform.position.z - 50).magnitude, 0, 10.001f);
		}
	}

	[Fact]
	public void W4_TheEndOfTheDayDimsAndChillsAndTheMorningUndoesIt()
	{
		var keeper = Make("Untagged", Vector3.zero, typeof(ParticleSystem), typeof(time_keeper_script));
		keeper.GetComponent<time_keeper_script>().tut_map = Tex("tut_map");
		var lamp = Make("light", Vector3.zero, typeof(Light)).GetComponent<Light>();
		Host.Frame(0.02f);
		// On start the keeper creates one tut-tagged object and draws tut_map. After that object
		// is destroyed, none is recreated through the day.
		Assert.Equal(1, Count("tut"));
		Assert.True(Drawn("tut_map"));
		Object.Destroy(GameObject.FindWithTag("tut"));
		// Runs in 1 s steps. Cold is still 1 after 254 s, and over the next 46 s cold grows 5% and
		// light intensity falls 0.1% each second, while the fog end distance drops below 290.
		Host.Run(254, 1);
		Assert.Equal(0, Count("tut"));
		Assert.Equal(1, backpack.cold_factor, 3);
		Host.Run(46, 1);
		Near(Math.Pow(1.05, 46), backpack.cold_factor, 0.01);
		Near(Math.Pow(1.001, -46), lamp.intensity, 0.0001);
		Assert.True(RenderSettings.fogEndDistance < 290);
		// After 50 more seconds the values stand at two steps from the start: cold at 1.05 squared
		// and intensity at 1.001 to the power -2.
		Host.Run(50, 1);
		Near(1.05 * 1.05, backpack.cold_factor, 0.01);
		Near(Math.Pow(1.001, -2), lamp.intensity, 0.0001);
	}

	[Fact]
	public void W5_AYearTakesTheWinterFoodOnlyWhenThereIsMoreAndFadesToWhiteAndBack()
	{
		var fade = Make("Untagged", Vector3.zero, typeof(GUITexture), typeof(screen_fade_script));
		// With time_factor 0.25 the year turns between 4 and 4.1 s. The GUITexture is expected to
		// span 1200 pixels before any frame runs.
		fade.GetComponent<screen_fade_script>().time_factor = 0.25f;
		var screen = fade.GetComponent<GUITexture>();
		Assert.Equal(1200, screen.pixelInset.width);
		backpack.meat = 25;
		Host.Run(2);
		Assert.Equal(0, screen.color.a);
		Host.Run(2.1f);
		Assert.Equal(2, screen_fade_script.year);
		// Year 2 takes 10 meat from 25, leaving 15.
		Assert.Equal(15, backpack.meat);
		float peak = 0;
		// Samples alpha every frame for 1.6 s to catch the white fade's peak, which must reach at
		// least 0.9.
		for (int i = 0; i < 80; i++) { Host.Frame(0.02f); peak = Math.Max(peak, screen.color.a); }
		Assert.True(peak >= 0.9f);
		Host.Run(1.6f);
		Assert.Equal(0, screen.color.a);
		backpack.meat = 10;
		Host.Run(1);
		// With exactly 10 meat, nothing is taken and the year stays 2, while the screen is again
		// partly faded.
		Assert.Equal(2, screen_fade_script.year);
		Assert.Equal(10, backpack.meat);
		Assert.True(screen.color.a > 0.1f);
	}
}
