/*
 * When the player enters this trigger, it saves to PlayerPrefs a load flag, room 1, a fixed spawn
 * point, and the backpack's skins and meat truncated to int. It then loads test_scene.
 */
using System;

[Serializable]
public class leave_bear_door : UnityEngine.MonoBehaviour
{
	public leave_bear_door() {}
	
	public virtual void OnTriggerEnter(UnityEngine.Collider thing)
	{
		if (thing.gameObject.tag == "Player")
		{
			UnityEngine.PlayerPrefs.SetInt("load", 1);
			UnityEngine.PlayerPrefs.SetInt("room", 1);
			UnityEngine.PlayerPrefs.SetInt("x", 1520);
			UnityEngine.PlayerPrefs.SetInt("y", 5);
			UnityEngine.PlayerPrefs.SetInt("z", 340);
			UnityEngine.PlayerPrefs.SetInt("coats", (int)backpack.skins);
			UnityEngine.PlayerPrefs.SetInt("meat", (int)backpack.meat);
			UnityEngine.Application.LoadLevel("test_scene");
		}
	}
	
	public virtual void Main()
	{
	}
}
