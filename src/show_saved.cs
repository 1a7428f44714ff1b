/*
 * Draws saved_texture over the whole screen on every GUI pass, stretched to fill, with alpha
 * blending on.
 */
using UnityEngine;
using System;

[Serializable]
public class show_saved : MonoBehaviour {

public Texture2D saved_texture ;
public show_saved()

{
}
public virtual void  OnGUI (){
GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), saved_texture, ScaleMode.StretchToFill, true, 10f);
}

public virtual void  Main (){
}
}
