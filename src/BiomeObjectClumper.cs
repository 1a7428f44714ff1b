/*
 * Serializable record of a 2D position and a force value, both set by the constructor.
 */
using UnityEngine;
using System;


[System.Serializable()]
public class BiomeObjectClumper
{
	public Vector2 position;
	public float force;	
	public BiomeObjectClumper (Vector2 position, float force)
	{	
		this.position = position;
		this.force = force;
	}
	
}
