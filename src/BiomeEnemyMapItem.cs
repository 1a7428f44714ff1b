/*
 * Serializable pairing of an enemy type with a Transform reference.
 */
using System;
using UnityEngine;

[Serializable()]
public class BiomeEnemyMapItem
{
	public EEnemyTypes type;
	public Transform @object;
}
