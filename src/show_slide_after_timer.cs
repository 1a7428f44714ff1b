/*
 * Time is counted from Start. Once it passes time_to_wait, slide is drawn full-screen. After twice
 * that time, die marks a load and opens the scene chosen by the saved room number.
 */
using UnityEngine;
using System;

[Serializable]
public class show_slide_after_timer : MonoBehaviour {

private float timer ;
public float time_to_wait = 5f;
public Texture slide ;
public show_slide_after_timer()

{
}
public virtual void  Start (){
    timer = 0;

}

public virtual void  Update (){
    timer = timer + Time.deltaTime;
    // With the default of 5 seconds, the slide appears after 5 s and die is called once the total
    // passes 10 s.
    if (timer > (2 * time_to_wait)) {
        die();
    }

}

/// <summary>
/// Room values 0 to 3 map to four scenes; any other value sets load but loads nothing.
/// </summary>
public virtual void  die (){
    PlayerPrefs.SetInt("load", 1);
    if (PlayerPrefs.GetInt("room") == 0) {
        Application.LoadLevel("Town");
    }
    else {
        if (PlayerPrefs.GetInt("room") == 1) {
            Application.LoadLevel("test_scene");
        }
        else {
            if (PlayerPrefs.GetInt("room") == 2) {
                Application.LoadLevel("bear_fight");
            }
            else {
                if (PlayerPrefs.GetInt("room") == 3) {
                    Application.LoadLevel("wooly_fight");
                }
            }
        }
    }
}

public virtual void  OnGUI (){
if (timer > time_to_wait) {
// Depth 0 is the default GUI depth; it is set here before the full-screen slide is drawn.
GUI.depth = 0;
GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), slide, ScaleMode.StretchToFill, true, 10f);
}
}

public virtual void  Main (){
}
}
