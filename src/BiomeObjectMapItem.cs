/*
 * Serializable pairing of an object type with a Transform reference.
 */
using System;
using UnityEngine;

[Serializable()]
public class BiomeObjectMapItem
{
	public EObjectTypes type;
	public Transform @object;
}
