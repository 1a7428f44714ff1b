/*
 * Fades a full-screen GUI texture between white and clear, and runs a timer that ends each scene.
 * Update drives both fades through the sceneStarting and sceneEnding flags. When the timer fills,
 * it pays food_for_winter out of backpack.meat and advances year if there is enough, then starts
 * the white fade. Finishing the white fade restarts the clear fade.
 */
using System;
using UnityEngine;


[SerializableAttribute()]
public class screen_fade_script : MonoBehaviour
{
	public float fadeSpeed = 1.5f;
	public bool sceneStarting = true;
	public bool sceneEnding = false;
	[NonSerializedAttribute()]
	public static int year = 1;
	[NonSerializedAttribute()]
	public static int lifetime = 1;
	public int food_for_winter = 10;
	public float time_factor = 0.02f;
	private float deltaT = 0;

	public virtual  void Awake (
		) 
	{
		guiTexture.pixelInset = new Rect(0, 0, Screen.width, Screen.height);
	}
	
	public virtual  void Update (
		) 
	{
		if (sceneStarting) 
		{
			StartScene();
		}
		if (sceneEnding) 
		{
			EndScene();
		}
		// At time_factor 0.02, deltaT passes 1 after 50 seconds of game time.
		deltaT += Time.deltaTime * time_factor;
		if (!(deltaT <= 1f)) 
		{
			if (!(backpack.meat <= food_for_winter)) 
			{
				backpack.meat -= food_for_winter;
				deltaT = 0;
				year++;
			}
			sceneEnding = true;
			deltaT = 0;
		}
	}
	
	public virtual  void FadeToClear (
		) 
	{
		guiTexture.color = Color.Lerp(guiTexture.color, Color.clear, fadeSpeed * Time.deltaTime);
	}
	
	public virtual  void FadeToWhite (
		) 
	{
		guiTexture.color = Color.Lerp(guiTexture.color, Color.white, fadeSpeed * Time.deltaTime);
	}
	
	public virtual  void StartScene (
		) 
	{
		FadeToClear();
		if (!(guiTexture.color.a > 0.1f)) 
		{
			guiTexture.color = Color.clear;
			sceneStarting = false;
		}
	}
	
	public virtual  void EndScene (
		) 
	{
		guiTexture.enabled = true;
		FadeToWhite();
		// Once mostly white, the flags flip so the next frames fade back to clear.
		if (!(guiTexture.color.a < 0.9f)) 
		{
			sceneStarting = true;
			sceneEnding = false;
		}
	}
	
	public virtual  void Main (
		) 
	{
	}
}
