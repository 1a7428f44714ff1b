/*
 * Serializable data holders for biome generation. BiomeTemplate groups a biome type with enemy and
 * object entries, each carrying an integer weight, and lists the biome types it conflicts with as
 * a neighbor. Biome records one placed type at a 2D position.
 */
using UnityEngine;
using System;

[System.Serializable()]
public class BiomeEnemy
{
	public EEnemyTypes enemyType;
	public int weight; 
	public BiomeEnemy (EEnemyTypes type, float weight)
	{
		enemyType = type;
		// The float weight is truncated toward zero by the cast, so 2.9 is stored as 2.
		this.weight = (int)weight;
	}
}

[System.Serializable()]
public class BiomeObject
{
	public EObjectTypes objectType;
	public int weight; 
	public BiomeObject (EObjectTypes type,float weight)
	{
		objectType = type;
		this.weight = (int)weight;
	}
}

[System.Serializable()]
public class BiomeTemplate
{
	
	public EBiomeTypes type;
	public BiomeEnemy[] enemies;
	public BiomeObject[] objects;
	public int weight;
	public EBiomeTypes[] conflictingNeighbors;
	
	public BiomeTemplate (EBiomeTypes type, BiomeEnemy[] enemies, BiomeObject[] objects, int weight, EBiomeTypes[] conflicts)
	{
		this.type = type;
		this.enemies = enemies;
		this.objects = objects;
		this.weight = weight;
		this.conflictingNeighbors = conflicts;
	}
}

[System.Serializable()]
public class Biome
{
	public EBiomeTypes biomeType;
	public Vector2 position;
	
	public Biome (EBiomeTypes type, Vector2 position)
	{
		biomeType = type;
		this.position = position;

	}
	
}
