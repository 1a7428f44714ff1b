using System.Linq;
using UnityEngine;
using Xunit;

public class WorldTests : SceneTest
{
	static biomeGenerator Generator()
	{
		var g = Make("Player", new Vector3(0, 1, 100), typeof(AudioSource), typeof(biomeGenerator)).GetComponent<biomeGenerator>();
		g.terrain_prefab = Prefab("terrain").transform;
		g.glacier_prefab = Prefab("glacier").transform;
		g.objectMappings = new[] {
			new BiomeObjectMapItem { type = EObjectTypes.Rocks1, @object = Prefab("rock").transform },
			new BiomeObjectMapItem { type = EObjectTypes.BushDead, @object = Prefab("bush").transform } };
		g.enemyMappings = new[] { new BiomeEnemyMapItem { type = EEnemyTypes.Yak, @object = Prefab("yak_spawner").transform } };
		g.biomeRows = g.biomeColumns = 15;
		g.mapSize = new Rect(-1000, 0, 4000, 4000);
		g.numObjects = 40; g.numSpawners = 12; g.numClumpers = 3;
		g.blacklistedAreas = new Rect[0];
		g.load_texture = Tex("loading");
		return g;
	}

	static string Layout(biomeGenerator g)
	{
		return string.Join(",", biomeGenerator.biomes.Cast<Biome>().Select(b => b.biomeType))
			+ string.Join(",", g.objects.Select(o => o.Key + "" + o.Value)) + string.Join(",", g.spawners.Select(s => s.Key + "" + s.Value));
	}

	[Fact]
	public void W1_GeneratesTheWorldOnFrameFiveAndRepeatsItForASeed()
	{
		PlayerPrefs.SetInt("seed", 7);
		var g = Generator();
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
		Assert.InRange(Count("rock"), 3 * piles, 9 * piles);
		Assert.Equal(g.spawners.Count(s => s.Key == EEnemyTypes.Yak), Count("yak_spawner"));
		Assert.True(Count("yak_spawner") > 0);
		var first = Layout(g);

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
	public void W2_ColdFollowsTheBiomeUnderTheHunter()
	{
		var g = Generator();
		Host.Run(0.1f);
		foreach (var pair in new[] { (EBiomeTypes.Blizzard, 1.5f), (EBiomeTypes.Tundra, 0.9f) })
		{
			// A cell well north of the first row, so that its world z matters.
			var cell = biomeGenerator.biomes.Cast<Biome>().First(b => b.biomeType == pair.Item1 && b.position.y > 1500);
			g.transform.position = new Vector3(cell.position.x, 5, cell.position.y);
			Host.Frame(0.02f);
			Assert.Equal(pair.Item2, backpack.cold_factor);
		}
	}
}
