/*
 * Each frame, this hides the renderer while saved lifestage is 0 and shows it otherwise; a missing
 * key also reads as 0.
 */
using UnityEngine;
using System;

[Serializable]
public class visis_invis : MonoBehaviour {

public visis_invis()

{
}
public virtual void  Update (){
if (PlayerPrefs.GetInt("lifestage") != 0) {
        renderer.enabled = true;
    }
    else {
        renderer.enabled = false;
    }
}

public virtual void  Main (){
}
}
