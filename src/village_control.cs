/*
 * Each frame, this holds backpack.cold_factor at 0.5. When the tutorial flag is 0, it also shows
 * tut_move full-screen until wait_time counts down to zero.
 */
using UnityEngine;
using System;

[Serializable]
public class village_control : MonoBehaviour {

public Texture tut_move ;
public float wait_time = 10F;
public village_control()

{
}
public virtual void  Start (){

}

public virtual void  Update (){
backpack.cold_factor = 0.5f;
wait_time-= Time.deltaTime;
}

public virtual void  OnGUI (){
if (PlayerPrefs.GetInt("tutorial") == 0 && (wait_time > 0)) {
		GUI.depth = 0;
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), tut_move, ScaleMode.StretchToFill, true, 10f);
	}
	else {
		// This runs on every GUI pass once time is up or the flag is already set, so later visits
		// never show the image.
		PlayerPrefs.SetInt("tutorial", 1);
	}
}

public virtual void  Main (){
}
}
