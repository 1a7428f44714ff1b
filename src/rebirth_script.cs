/*
 * This returns to the Town scene with reset save values. It does so when the Jer button is pressed
 * or after myTimer seconds run out.
 */
using UnityEngine;
using System;

[Serializable]
public class rebirth_script : MonoBehaviour {

public float myTimer = 5f;
public rebirth_script()

{
    
}
public virtual void  Update (){
float spawn_y = 0.2f;
if (Input.GetButtonDown("Jer")) {
	PlayerPrefs.SetInt("load", 1);
	PlayerPrefs.SetInt("x", 0);
	// The int cast truncates 0.2 to 0, so y is saved as 0.
	PlayerPrefs.SetInt("y", (int)spawn_y);
    PlayerPrefs.SetInt("z", 100);
	PlayerPrefs.SetInt("room", 0);
	PlayerPrefs.SetInt("lifestage", 1);
	Application.LoadLevel("Town");
}
// The timer counts down in frame time, and reaching zero or below writes the same values the
// button path writes.
if (myTimer >0)
	myTimer -= Time.deltaTime;
if (myTimer <= 0){
        PlayerPrefs.SetInt("load", 1);
		PlayerPrefs.SetInt("x", 0);
		PlayerPrefs.SetInt("y", (int)spawn_y);
        PlayerPrefs.SetInt("z", 100);
		PlayerPrefs.SetInt("room", 0);
		PlayerPrefs.SetInt("lifestage", 1);
		Application.LoadLevel("Town");
}
}

public virtual void  Main (){
}
}
