/*
 * Shows this object's renderer only while the player holds a spear.
 */
using UnityEngine;

[System.Serializable]
public class spear_invis_script:MonoBehaviour
{

    public virtual void Update()
    {
        if ( simple_movement_script.spear )
            renderer.enabled = true;
        else
            renderer.enabled = false;
    }
}
