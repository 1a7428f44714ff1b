/*
 * Each frame, this turns the object to face target on the horizontal plane only and then adds a
 * 135-degree turn about its local up axis. It then places the object 0.4 units above playa.
 */
using UnityEngine;
using System;

[Serializable]
public class point_to_door : MonoBehaviour {

public Transform target ;
public Transform playa ;
public point_to_door()

{
}
public virtual void  Update (){
// rotate to face the target
if (target) transform.LookAt(new Vector3(target.position.x, transform.position.y, target.position.z));
// The extra turn is applied after LookAt, so it offsets the facing direction set just above.
transform.Rotate (new Vector3 (0,135,0));

if (playa) transform.position = playa.gameObject.transform.position + new Vector3(0,0.4f,0);

}

public virtual void  Main (){
}
}
