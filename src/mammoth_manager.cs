/*
 * Sets backpack.cold_factor to 1.8, loops loop_song after start_song and records room 3. It
 * watches the static num_killed, which Start zeroes: at 1 it spawns two mam_pref copies 10 units
 * to either side, only once; at 3 it counts up wait and, past 10 seconds, loads a cutscene.
 */
using System;

[Serializable]
[UnityEngine.RequireComponent(typeof(UnityEngine.AudioSource))]
public class mammoth_manager : UnityEngine.MonoBehaviour
{
	[NonSerialized()]
	public static int num_killed;
	public float wait;
	private bool parents;
	public UnityEngine.Transform mam_pref;
	public UnityEngine.AudioClip start_song;
	public UnityEngine.AudioClip loop_song;
	
	public mammoth_manager() {}
	static mammoth_manager() {}
	
	public virtual void Update()
	{
		backpack.cold_factor = 1.8f;
		if (!audio.isPlaying)
		{
			audio.clip = loop_song;
			audio.Play();
		}
		if (num_killed == 1 && !parents)
		{
			UnityEngine.Object.Instantiate(mam_pref, transform.position + new UnityEngine.Vector3(10, 5, 0), UnityEngine.Quaternion.identity);
			UnityEngine.Object.Instantiate(mam_pref, transform.position + new UnityEngine.Vector3(-10, 5, 0), UnityEngine.Quaternion.identity);
			parents = true;
		}
		else if (num_killed == 3)
		{
			// With wait starting at zero, it is still zero only on the first frame at three kills,
			// so bosskill rises once.
			if (wait == 0) UnityEngine.PlayerPrefs.SetInt("bosskill", UnityEngine.PlayerPrefs.GetInt("bosskill") + 1);
			wait += UnityEngine.Time.deltaTime;
		}
		if (!(wait <= 10))
		{
			// A bosskill of 1, 2 or 4 loads cut2, cut3 or cut4; a value of 3 or any other value
			// loads cut5.
			if (UnityEngine.PlayerPrefs.GetInt("bosskill") == 1)
			{
				UnityEngine.Application.LoadLevel("cut2");
			}
			else if (UnityEngine.PlayerPrefs.GetInt("bosskill") == 2)
			{
				UnityEngine.Application.LoadLevel("cut3");
			}
			else if (UnityEngine.PlayerPrefs.GetInt("bosskill") == 4)
			{
				UnityEngine.Application.LoadLevel("cut4");
			}
			else
			{
				UnityEngine.Application.LoadLevel("cut5");
			}
		}
	}
	
	public virtual void Start()
	{
		num_killed = 0;
		audio.clip = start_song;
		audio.Play();
		UnityEngine.PlayerPrefs.SetInt("room", 3);
	}
	
	public virtual void Main()
	{
	}
}
