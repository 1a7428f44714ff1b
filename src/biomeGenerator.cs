/*
 * Builds a cold-climate world map once, a few frames after start, then tracks which biome this
 * object stands in to set a cold factor. The `generated` counter drives it: until it reaches 6,
 * OnGUI covers the screen with a loading texture; on the fifth Update terrain tiles are laid,
 * GenerateBiomeGrid fills the static `biomes` grid and the `objects` and `spawners` lists from a
 * seeded random stream, and Update instantiates prefabs for those entries. Each cell's type is
 * drawn from the template table after filtering out types that conflict with already placed
 * neighbours. Objects and spawners get positions pulled toward random clump points, are assigned
 * to one of the three nearest cells weighted by inverse distance, and then take a weighted item
 * from that cell's template. The per-frame biome lookup reads `biomes`, so it only runs once
 * generation has set `generated` to 6.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using Random = UnityEngine.Random;

[System.Serializable]
public class biomeGenerator : MonoBehaviour
{
    public Transform terrain_prefab;
    public Transform glacier_prefab;
    /// <summary>
    /// Read by GenerateBiomeGrid and GetRandomBiomeTemplate: the distinct types here form the
    /// candidates for every grid cell, and a type with several entries is chosen among them by
    /// weight. Village has an empty enemy list, so spawners landing there are dropped.
    /// </summary>
    public BiomeTemplate[] biomeTemplateDictionary = new BiomeTemplate[] {
        new BiomeTemplate(
            EBiomeTypes.Tundra,
            new BiomeEnemy[] {
                new BiomeEnemy(EEnemyTypes.Yak,  1),
                new BiomeEnemy(EEnemyTypes.Fox,  1),
                new BiomeEnemy(EEnemyTypes.Bear,  1),
                new BiomeEnemy(EEnemyTypes.Moose,  1)
            },
            new BiomeObject[] {
                new BiomeObject(EObjectTypes.BushDead,  1),
                new BiomeObject(EObjectTypes.BushLive,  1),
                new BiomeObject(EObjectTypes.Rocks1,  1),
                new BiomeObject(EObjectTypes.Rocks2,  1),
                new BiomeObject(EObjectTypes.Rocks3,  1)
            },
            1,
            new EBiomeTypes[0]),
        new BiomeTemplate(
            EBiomeTypes.Sea,
            new BiomeEnemy[] {
                new BiomeEnemy(EEnemyTypes.Seal,  1),
                new BiomeEnemy(EEnemyTypes.Walrus,  1),
                new BiomeEnemy(EEnemyTypes.Penguin,  1)
            },
            new BiomeObject[] {
                new BiomeObject(EObjectTypes.BushDead,  1),
                new BiomeObject(EObjectTypes.IceFloe,  1),
                new BiomeObject(EObjectTypes.Water,  1)
            },
            1,
            new EBiomeTypes[0]),
        new BiomeTemplate(
            EBiomeTypes.Blizzard,
            new BiomeEnemy[] {
                new BiomeEnemy(EEnemyTypes.Bear,  1),
                new BiomeEnemy(EEnemyTypes.Yak,  1),
                new BiomeEnemy(EEnemyTypes.Moose,  1)
            },
            new BiomeObject[] {
                new BiomeObject(EObjectTypes.Snow,  1),
                new BiomeObject(EObjectTypes.Rocks1,  1),
                new BiomeObject(EObjectTypes.Rocks2,  1)
            },
            1,
            new EBiomeTypes[0]),
        new BiomeTemplate(
            EBiomeTypes.Glacier,
            new BiomeEnemy[] {
                new BiomeEnemy(EEnemyTypes.Leopard,  1)
            },
            new BiomeObject[] {
                new BiomeObject(EObjectTypes.Ice,  1)
            },
            1,
            new EBiomeTypes[0]),
        new BiomeTemplate(
            EBiomeTypes.Rocky,
            new BiomeEnemy[] {
                new BiomeEnemy(EEnemyTypes.Leopard,  1),
                new BiomeEnemy(EEnemyTypes.Fox,  1),
                new BiomeEnemy(EEnemyTypes.Wolf,  1)
            },
            new BiomeObject[] {
                new BiomeObject(EObjectTypes.BushDead,  1),
                new BiomeObject(EObjectTypes.Rocks1,  1),
                new BiomeObject(EObjectTypes.Rocks2,  1),
                new BiomeObject(EObjectTypes.Rocks3,  1),
                new BiomeObject(EObjectTypes.Rocks4,  1)
            },
            1,
            new EBiomeTypes[0]),
        new BiomeTemplate(
            EBiomeTypes.DeepSnow,
            new BiomeEnemy[] {
                new BiomeEnemy(EEnemyTypes.Yak,  1),
                new BiomeEnemy(EEnemyTypes.Fox,  1)
            },
            new BiomeObject[] {
                new BiomeObject(EObjectTypes.Snow,  1)
            },
            1,             new EBiomeTypes[0]),
        new BiomeTemplate(
            EBiomeTypes.FrozenLakeRiver,
            new BiomeEnemy[] {
                new BiomeEnemy(EEnemyTypes.Fox,  1),
                new BiomeEnemy(EEnemyTypes.Penguin,  1),
                new BiomeEnemy(EEnemyTypes.Wolf,  1)
            },
            new BiomeObject[] {
                new BiomeObject(EObjectTypes.BushLive,  1),
                new BiomeObject(EObjectTypes.Ice,  1)
            },
            1,
            new EBiomeTypes[0]),
        new BiomeTemplate(
            EBiomeTypes.Village,
            new BiomeEnemy[0],
            new BiomeObject[] {
                new BiomeObject(EObjectTypes.BushLive,  1),
                new BiomeObject(EObjectTypes.Igloo,  1),
                new BiomeObject(EObjectTypes.Rocks1,  1)
            },
            1,             new EBiomeTypes[0])
        };
        
    /// <summary>
    /// Looked up by type with FirstOrDefault in Update; a type with no entry here is silently not
    /// instantiated.
    /// </summary>
    public BiomeObjectMapItem[] objectMappings;
    public BiomeEnemyMapItem[] enemyMappings;
    /// <summary>
    /// Overwritten in Start from the PlayerPrefs key "seed" (0 when absent) and fed to Random.seed
    /// in GenerateBiomeGrid, so the same seed, grid size, counts and tables reproduce the same map.
    /// </summary>
    public int seed;
    [System.NonSerialized]
    public static Biome[,] biomes;
    /// <summary>
    /// Counts cells along the map's x axis, while biomeColumns counts them along y; their product
    /// must be at least 3, since SelectRandomClosestBiome takes the three nearest cells.
    /// </summary>
    public int biomeRows;
    public int biomeColumns;
    /// <summary>
    /// World area for the grid and all placements; the Rect's y values become world z when prefabs
    /// are instantiated.
    /// </summary>
    public Rect mapSize;
    public int numSpawners;
    public int numObjects;
    public int numClumpers;
    public List<KeyValuePair<EEnemyTypes, Vector2>> spawners;
    public List<KeyValuePair<EObjectTypes, Vector2>> objects;
    public Rect[] blacklistedAreas;
    /// <summary>
    /// Rebuilt in each GenerateBiomeGrid before any placement, because GetValidPlacementPosition
    /// pulls every sampled point toward these.
    /// </summary>
    private List<BiomeObjectClumper> clumpers;
    /// <summary>
    /// Frame counter and state: values 0 to 5 mean loading, 6 means the world is built and the
    /// per-frame biome check runs.
    /// </summary>
    public int generated;
    public Texture2D load_texture;

	// Use this for initialization
	public void Start () 
    {
        generated = 0;
        seed = PlayerPrefs.GetInt("seed", 0);
	}
    public void OnGUI()
    {
        // The loading texture stays on screen for every frame until generation sets the counter to
        // 6.
        GUI.depth = 0;
        if (generated != 6)
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), load_texture, ScaleMode.StretchToFill, true, 10.0f);
    }
	public void Update () 
    {
        // Counts 1 to 5 over the first five Updates, so generation runs on the fifth frame after
        // Start.
        if (generated != 6) generated++;
        if (generated == 5)
        {
            // Lays 4 by 5 terrain tiles 1600 units apart, from -1600 to 3200 on x and -1600 to
            // 4800 on z.
            for (int i = -1; i < 3; i++)
            {
                for (int j = -1; j < 4; j++)
                {
                    Instantiate(terrain_prefab, new Vector3(i * 1600, 0, j * 1600), Quaternion.Euler(-90, 180, 0));
                }
            }
            GenerateBiomeGrid();
            for (int i = 0; i < biomeRows; i++)
            {
                for (int j = 0; j < biomeColumns; j++)
                {
                    // Biome positions are 2D, so Vector2.y becomes world z here and in the
                    // placements below.
                    if (biomes[i, j].biomeType == EBiomeTypes.Glacier)
                    {
                        Instantiate(glacier_prefab, new Vector3(biomes[i, j].position.x, 0, biomes[i, j].position.y), Quaternion.Euler(0, Random.Range(0, 360), 0));
                    }
                }
            }
            // Entries with no mapping are skipped; all prefabs appear at height 100.
            foreach(var o in objects)
            {
                var map = objectMappings.FirstOrDefault(delegate(BiomeObjectMapItem m) { return m.type == o.Key; });
                if (map != null)
                {
                    // Rock entries become a scatter instead of a single prefab, each copy with a
                    // random full 3D rotation.
                    if (o.Key == EObjectTypes.Rocks1 || o.Key == EObjectTypes.Rocks2 || o.Key == EObjectTypes.Rocks3 || o.Key == EObjectTypes.Rocks4)
                    {
                        // Integer Random.Range excludes its maximum, so this yields 3 to 9 rocks,
                        // each offset by -15 to 14 on x and z.
                        int num = Random.Range(3, 10);
                        for (int i = 0; i < num; i++)
                        {
                            (Instantiate(map.@object, new Vector3(o.Value.x + Random.Range(-15, 15), 100, o.Value.y + Random.Range(-15, 15)), Quaternion.identity) as Transform).Rotate(new Vector3(Random.Range(0, 360), Random.Range(0, 360), Random.Range(0, 360)));
                        }
                    }
                    else
                    {
                        (Instantiate(map.@object, new Vector3(o.Value.x, 100, o.Value.y), Quaternion.identity) as Transform).Rotate(new Vector3(0, Random.Range(0, 360), 0));
                    }
                }
            }
            foreach (var s in spawners)
            {
                var map = enemyMappings.FirstOrDefault(delegate(BiomeEnemyMapItem m) { return m.type == s.Key; });
                if (map != null)
                {
                    (Instantiate(map.@object, new Vector3(s.Value.x, 100, s.Value.y), Quaternion.identity) as Transform).Rotate(new Vector3(0, Random.Range(0, 360), 0));
                }
            }
            // Set directly to 6 so the block below also runs in this same frame.
            generated = 6;
        }
        if (generated == 6)
        {
            // Linear nearest-cell search over the whole grid, repeated every frame.
            Biome b = biomes[0, 0];
            float fd = float.PositiveInfinity;
            for (int i = 0; i < biomeRows; i++)
            {
                for (int j = 0; j < biomeColumns; j++)
                {
                    // Comparing squared lengths gives the same nearest cell as true distances
                    // without a square root.
                    Vector2 d = (biomes[i, j].position - new Vector2(transform.position.x, transform.position.z));
                    if(d.sqrMagnitude < fd)
                    {
                        fd = d.sqrMagnitude;
                        b = biomes[i, j];
                    }
                }
            }
            // Village matches no branch, so inside a village cell cold_factor keeps whatever value
            // it last had.
            if (b.biomeType == EBiomeTypes.Tundra)
                backpack.cold_factor = 0.9f;
            else if (b.biomeType == EBiomeTypes.Sea)
                backpack.cold_factor = 1.0f;
            else if (b.biomeType == EBiomeTypes.Blizzard)
                backpack.cold_factor = 1.5f;
            else if (b.biomeType == EBiomeTypes.Glacier)
                backpack.cold_factor = 1.0f;
            else if (b.biomeType == EBiomeTypes.Rocky)
                backpack.cold_factor = 1.0f;
            else if (b.biomeType == EBiomeTypes.DeepSnow)
                backpack.cold_factor = 1.2f;
            else if (b.biomeType == EBiomeTypes.FrozenLakeRiver)
                backpack.cold_factor = 1.0f;
        }
    }
    public void GenerateBiomeGrid()
    {
        // Reseeding here makes everything below, including the Random calls inside helper methods,
        // follow the same sequence for a given seed.
        Random.seed = seed;
        spawners = new List<KeyValuePair<EEnemyTypes,Vector2>>();
        objects = new List<KeyValuePair<EObjectTypes, Vector2>>();
        clumpers = new List<BiomeObjectClumper>();
        int totalWeight = 0;
        foreach (var biome in biomeTemplateDictionary) totalWeight += biome.weight;
        biomes = new Biome[biomeRows, biomeColumns];
        // Cell size is the map split evenly; a 1000-wide map with biomeRows 10 gives cells 100
        // wide.
        Vector2 biomeSize = new Vector2(mapSize.width / biomeRows, mapSize.height / biomeColumns);
        for (int y = 0; y < biomeColumns; y++)
        {
            // Every odd line of cells shifts right by half a cell, staggering the grid; with
            // 100-wide cells, line y=1 starts at x offset 50.
            int xOffset = (int)((y % 2 == 1) ? biomeSize.x * 0.5f : 0);
            for (int x = 0; x < biomeRows; x++)
            {
                EBiomeTypes bT = new EBiomeTypes();
                Vector2 pos = new Vector2(mapSize.x + biomeSize.x * x + xOffset, mapSize.y + biomeSize.y * y);
                var availTypes = new List<EBiomeTypes>();
                // Only already filled neighbours count: the cell below and the one below-right
                // (y-1), and the one to the left (x-1).
                if (y > 0)
                {
                    availTypes.Add(biomes[x, y - 1].biomeType);
                    if (x < biomeRows - 1) availTypes.Add(biomes[x + 1, y - 1].biomeType);
                }
                if (x > 0) availTypes.Add(biomes[x - 1, y].biomeType);
                // Every candidate type starts available; RemoveAll drops those that conflict with
                // the collected neighbour types.
                var biomeTypes = biomeTemplateDictionary.Select(b => b.type).Distinct().ToList();
                // Each check draws a weighted template for the type, so it consumes Random values
                // and changes later rolls.
                biomeTypes.RemoveAll(delegate(EBiomeTypes v)
                {
                    var randomBiomeTemplate = GetRandomBiomeTemplate(v);
                    if (randomBiomeTemplate != null)
                    {
                        var conf = randomBiomeTemplate.conflictingNeighbors.ToList();
                        // A type whose drawn template lists no conflicts is kept outright, without
                        // checking whether neighbours reject it.
                        if (conf.Count < 1) return false;
                        bool b = (conf.Exists(delegate(EBiomeTypes n)
                        {
                            return availTypes.Contains(n);
                        }));
                        // When the type itself names no neighbour, it is still removed if any
                        // neighbour type's templates list it as a conflict.
                        if (!b)
                        {
                            return availTypes.Exists(delegate(EBiomeTypes n)
                            {
                                var c = biomeTemplateDictionary.Where(t => t.type == n).SelectMany(t => t.conflictingNeighbors).ToList();
                                return c.Count >= 1 ? c.Contains(v) : false;
                            });
                        }
                        return b;
                    }
                    else
                        return false;
                });
                // If every type was removed, the cell keeps the enum's default value.
                if (biomeTypes.Count > 0) bT = biomeTypes[Random.Range(0, biomeTypes.Count)];
                biomes[x, y] = new Biome(bT, pos);
            }
        }
        clumpers.Clear();
        // Each clump point lies uniformly inside the map with force 100, the distance at which its
        // pull halves.
        for (int i = 0; i < numClumpers; i++) clumpers.Add(new BiomeObjectClumper(new Vector2(Random.Range(mapSize.xMin, mapSize.xMax), Random.Range(mapSize.yMin, mapSize.yMax)), 100));
        for (int i = 0; i < numObjects; i++)
        {
            Vector2 position = GetValidPlacementPosition(mapSize, blacklistedAreas);
            BiomeTemplate bT = null;
            // SelectRandomClosestBiome returns null when the chosen cell's type has no template,
            // so this retries with a new roll.
            while (bT == null)
            {
                bT = SelectRandomClosestBiome(position);
            }
            int totalObjectWeight = bT.objects.Select(o => o.weight).Sum();
            // Weighted pick: the roll is reduced by each weight until it falls under one; with
            // five weights of 1, a roll of 3 selects the fourth object. First throws if the
            // template has no objects.
            int fxRng = Random.Range(0, totalObjectWeight);
            var bObject = bT.objects.First(delegate(BiomeObject o)
            {
                if (fxRng < o.weight)
                    return true;
                else
                {
                    fxRng -= o.weight;
                    return false;
                }
            });
            objects.Add(new KeyValuePair<EObjectTypes, Vector2>(bObject.objectType, position));
        }
        for (int i = 0; i < numSpawners; i++)
        {
            Vector2 position = GetValidPlacementPosition(mapSize, blacklistedAreas);
            BiomeTemplate bT = null;
            while (bT == null)
            {
                bT = SelectRandomClosestBiome(position);
            }
            // Village has no enemies, so a spawner placed there is left out.
            int totalEnemyWeight = bT.enemies.Select(o => o.weight).Sum();
            // With the empty Village list the sum is 0, Random.Range(0, 0) returns 0, and
            // FirstOrDefault yields null.
            int fxRng = Random.Range(0, totalEnemyWeight);
            var bEnemy = bT.enemies.FirstOrDefault(delegate(BiomeEnemy o)
            {
                if (fxRng < o.weight)
                    return true;
                else
                {
                    fxRng -= o.weight;
                    return false;
                }
            });
            if (bEnemy != null) spawners.Add(new KeyValuePair<EEnemyTypes, Vector2>(bEnemy.enemyType, position));
        }
    }
    /// <summary>
    /// Returns one of the templates of the given type, weighted by their weight fields, or null
    /// when the table has none of that type.
    /// </summary>
    private BiomeTemplate GetRandomBiomeTemplate(EBiomeTypes type)
    {
        BiomeTemplate bT = null;
        var templates = biomeTemplateDictionary.Where(b => b.type == type);
        if (templates.Count() > 0)
        {
            int tempRng = templates.Select(b => b.weight).Sum();
            int fxRng = Random.Range(0, tempRng);
            bT = templates.FirstOrDefault(delegate(BiomeTemplate b)
            {
                if (fxRng < b.weight)
                    return true;
                else
                {
                    fxRng -= b.weight;
                    return false;
                }
            });
        }
        return bT;
    }

    /// <summary>
    /// Samples uniformly, pulls the point toward every clump point, and resamples from scratch
    /// until the result lies outside all blacklisted rectangles.
    /// </summary>
    private Vector2 GetValidPlacementPosition(Rect mapSize, Rect[] blacklistedAreas)
    {
        Vector2 pos = new Vector2();
        while (true)
        {
            pos = new Vector2(Random.Range(mapSize.xMin, mapSize.xMax), Random.Range(mapSize.yMin, mapSize.yMax));
            Vector2 acc = new Vector2();
            clumpers.ForEach(delegate(BiomeObjectClumper c)
            {
                var dist = Vector2.Distance(c.position, pos);
                // Each clump point moves the sample toward itself by the fraction
                // 2^-((dist/force)^4): at distance 0 fully onto it, at 100 halfway, at 200 by
                // about 0.000015. All pulls use the original sample and are summed.
                acc += (c.position - pos) * (float)(1.0 / Math.Pow(2, Math.Pow((dist * (1.0 / c.force)), 4)));
            });
            pos += acc;
            if (!blacklistedAreas.Any(delegate(Rect a) { return a.Contains(pos); }))
            {
                break;
            }
        }
        return pos;
    }

    /// <summary>
    /// Chooses among the three cells nearest the position by inverse-distance weight, then returns
    /// a weighted template of that cell's type.
    /// </summary>
    private BiomeTemplate SelectRandomClosestBiome(Vector2 position)
    {
        var max = biomeRows * biomeColumns;
        // Cells are flattened to one index, with x = index % biomeRows and y = index / biomeRows.
        List<int> sorted = Enumerable.Range(0, biomeRows * biomeColumns).ToList();
        sorted.Sort(delegate(int index1, int index2)
        {
            if (index1 >= max || index2 >= max) throw new ArgumentOutOfRangeException();
            var b1 = biomes[index1 % biomeRows, index1 / biomeRows].position;
            var b2 = biomes[index2 % biomeRows, index2 / biomeRows].position;
            return b1 == b2 ? 0 : Vector2.Distance(b1, position).CompareTo(Vector2.Distance(b2, position));
        });
        // GetRange throws if the grid holds fewer than three cells.
        sorted = sorted.GetRange(0, 3);
        var distanceScores = sorted.Select(delegate(int b)
        {
            // Each score is 1 divided by the cell's distance to the position, so nearer cells
            // score higher.
            return new KeyValuePair<int, float>(b, (float)(1.0 / Math.Abs(Vector2.Distance(biomes[b % biomeRows, b / biomeRows].position, position))));
        });
        var sum = distanceScores.Select(b => b.Value).Sum();
        // The chance of picking a candidate is inversely proportional to its distance. Of three
        // candidates at 10, 20 and 30 units, the nearest is picked 6 times in 11.
        float fxRng = Random.Range(0, sum);
        var sel = distanceScores.First(delegate(KeyValuePair<int,float> b)
            {
                if (fxRng <= b.Value)
                    return true;
                else
                {
                    fxRng -= b.Value;
                    return false;
                }
            });
        var i = sel.Key;
        // Can return null when no template exists for that cell's type; both callers loop until
        // they get one.
        return GetRandomBiomeTemplate(biomes[i % biomeRows, i / biomeRows].biomeType);
    }
	public void Main () {}
}
