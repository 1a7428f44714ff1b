/*
 * When a Player-tagged collider enters this trigger, it saves room 3, a fixed spawn point and the
 * backpack's skins and meat counts, then loads wooly_fight.
 */
using UnityEngine;
using System;

[Serializable]
public class to_wooly_door : MonoBehaviour {

public to_wooly_door()

{
}
public virtual void  OnTriggerEnter( Collider thing  ){
float wooly_x = -7.29f;
float wooly_y = 1.861f;
if ((thing.gameObject.tag == "Player")) {
        PlayerPrefs.SetInt("load", 1);
        PlayerPrefs.SetInt("room", 3);
        // Truncation toward zero saves x as -7 and y as 1.
        PlayerPrefs.SetInt("x", (int)wooly_x);
        PlayerPrefs.SetInt("y", (int)wooly_y);
        PlayerPrefs.SetInt("z", 25);
        PlayerPrefs.SetInt("coats", (int)backpack.skins);
        PlayerPrefs.SetInt("meat", (int)backpack.meat);
        Application.LoadLevel("wooly_fight");
}
}

public virtual void  Main (){
}
}
