/*
 * At start, this scans the yak, seal, bear, walrus and mammoth tag groups in turn. It keeps one
 * running nearest match across all five groups. It then attaches this object's transform under
 * that match, and later frames do nothing.
 */
using UnityEngine;

/// <summary>
/// Parents this object to the nearest animal among the five tags below. At least one tagged animal
/// must exist, or closest is still null when its transform is read.
/// </summary>
[System.Serializable]
public class parent_to_enemy_script : MonoBehaviour {

/// <summary>
/// This is not cleared in Start, so if nothing tagged is found, any value set in the inspector is
/// the one used as parent.
/// </summary>
public GameObject closest ;
public parent_to_enemy_script()

{
}
public virtual void  Start (){
Vector3 offset=new Vector3();
float sqrLen=new float();
GameObject[] targets = GameObject.FindGameObjectsWithTag ("yak");
// Squared distances keep the same ordering as real distances without square roots, and dist
// carries over every loop so the nearest of all groups wins.
float dist = Mathf.Infinity;
 foreach  (var go in targets) {
    offset = (go.transform.position - transform.position);
    sqrLen = offset.sqrMagnitude;
    // A strict less-than keeps the earlier match on ties, so a yak and a seal both at squared
    // distance 4 leave the yak.
    if ((sqrLen < dist)) {
        closest = go;
        dist = sqrLen;
    }
}
targets = GameObject.FindGameObjectsWithTag ("seal");

 foreach  (var go in targets) {
    offset = (go.transform.position - transform.position);
    sqrLen = offset.sqrMagnitude;
    if ((sqrLen < dist)) {
        closest = go;
        dist = sqrLen;
    }
}
targets = GameObject.FindGameObjectsWithTag ("bear");

 foreach  (var go in targets) {
    offset = (go.transform.position - transform.position);
    sqrLen = offset.sqrMagnitude;
    if ((sqrLen < dist)) {
        closest = go;
        dist = sqrLen;
    }
}
targets = GameObject.FindGameObjectsWithTag ("walrus");

 foreach  (var go in targets) {
    offset = (go.transform.position - transform.position);
    sqrLen = offset.sqrMagnitude;
    if ((sqrLen < dist)) {
        closest = go;
        dist = sqrLen;
    }
}
targets = GameObject.FindGameObjectsWithTag ("mammoth");

foreach  (var go in targets) {
    offset = (go.transform.position - transform.position);
    sqrLen = offset.sqrMagnitude;
    if ((sqrLen < dist)) {
        closest = go;
        dist = sqrLen;
    }
}
// Assigning parent keeps this object's world position and adjusts its local position to match.
transform.parent=closest.transform;
}

public virtual void  Update (){
}

public virtual void  Main (){
}
}
