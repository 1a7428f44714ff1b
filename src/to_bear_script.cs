/*
 * When a Player-tagged collider enters this trigger, it saves room 2, a fixed spawn point and the
 * backpack's skins and meat counts, then loads bear_fight.
 */
using UnityEngine;
using System;

[Serializable]
public class to_bear_script : MonoBehaviour {

public to_bear_script()

{
}
public virtual void  OnTriggerEnter( Collider thing  ){
float bear_y = 87.349f;
float bear_z = 303.9f;
if ((thing.gameObject.tag == "Player")) {
        PlayerPrefs.SetInt("load", 1);
        PlayerPrefs.SetInt("room", 2);
        PlayerPrefs.SetInt("x", 192);
        // Int casts truncate, so y is saved as 87 and z as 303.
        PlayerPrefs.SetInt("y", (int)bear_y);
        PlayerPrefs.SetInt("z", (int)bear_z);
        PlayerPrefs.SetInt("coats", (int)backpack.skins);
        PlayerPrefs.SetInt("meat", (int)backpack.meat);
        Application.LoadLevel("bear_fight");
}
}

public virtual void  Main (){
}
}
