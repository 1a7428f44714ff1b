/*
 * When a Player-tagged collider enters and the saved lifestage is 3, this stores room 0, a fixed
 * spawn point and backpack counts, then loads Town. With any other lifestage, entering does
 * nothing.
 */
using UnityEngine;
using System;

[Serializable]
public class to_village_door : MonoBehaviour {

public to_village_door()

{
}
public virtual void  OnTriggerEnter( Collider thing  ){
if (thing.gameObject.tag == "Player" && PlayerPrefs.GetInt("lifestage") == 3) {
        PlayerPrefs.SetInt("load", 1);
        PlayerPrefs.SetInt("room", 0);
        PlayerPrefs.SetInt("x", -95);
        PlayerPrefs.SetInt("y", 5);
        PlayerPrefs.SetInt("z", 2994);
        // The skins count is stored under the key coats.
        PlayerPrefs.SetInt("coats", (int)backpack.skins);
        PlayerPrefs.SetInt("meat", (int)backpack.meat);
        Application.LoadLevel("Town");
}
}

public virtual void  Main (){
}
}
