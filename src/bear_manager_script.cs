/*
 * Plays start_song once, then plays loop_song whenever the AudioSource falls silent. It saves room
 * 2 to PlayerPrefs for scene reloads and sets backpack.cold_factor to 1.1 every frame.
 */
using System;

[Serializable]
[UnityEngine.RequireComponent(typeof(UnityEngine.AudioSource))]
public class bear_manager_script : UnityEngine.MonoBehaviour
{
	public UnityEngine.AudioClip start_song;
	public UnityEngine.AudioClip loop_song;
	
	public bear_manager_script() {}
	
	public virtual void Start()
	{
		audio.clip = start_song;
		audio.Play();
		UnityEngine.PlayerPrefs.SetInt("room", 2);
	}
	
	public virtual void Update()
	{
		backpack.cold_factor = 1.1f;
		if (!audio.isPlaying)
		{
			audio.clip = loop_song;
			audio.Play();
		}
	}
	
	public virtual void Main()
	{
	}
}
