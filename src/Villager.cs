/*
 * When a collider tagged spear enters this object's trigger, it spawns thePrefab at this object's
 * position and rotation and then destroys this object.
 */
using System;

[Serializable]
public class Villager : UnityEngine.MonoBehaviour
{
	public UnityEngine.GameObject thePrefab;
	
	public Villager() {}
	
	public virtual void Start()
	{
	}
	
	public virtual void Update()
	{
	}
	
	public virtual void OnTriggerEnter(UnityEngine.Collider thing)
	{
		if (thing.tag == "spear")
		{
			UnityEngine.Object.Instantiate(thePrefab, transform.position, transform.rotation);
			UnityEngine.Object.Destroy(gameObject);
		}
	}
	
	public virtual void Main()
	{
	}
}
